// Stand-in for the camera plugin's ProCamera2D, ProCamera2DShake and MinMaxSliderAttribute: only what the game calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Follows the centre of its targets on the x/z plane, keeping the offset that the camera had from it at the start.
	/// </summary>
	public class ProCamera2D : MonoBehaviour
	{
		public static ProCamera2D Instance;

		public List<Transform> CameraTargets = new List<Transform>();
		private Vector3? lastCentre;

		private void Awake()
		{
			Instance = this;
		}

		public void AddCameraTarget(Transform target)
		{
			CameraTargets.Add(target);
		}

		public void RemoveCameraTarget(Transform target)
		{
			CameraTargets.Remove(target);
		}

		private void LateUpdate()
		{
			var targets = CameraTargets.Where(t => t != null).ToList();
			if (targets.Count == 0)
			{
				return;
			}
			var centre = Vector3.zero;
			foreach (var target in targets)
			{
				centre += target.position / targets.Count;
			}
			centre.y = 0;
			if (lastCentre.HasValue)
			{
				transform.position += centre - lastCentre.Value;
			}
			lastCentre = centre;
		}
	}

	/// <summary>
	/// A shake that the scene names: for duration seconds the camera is offset at random by up to strength.
	/// </summary>
	[System.Serializable]
	public class ShakePreset
	{
		public string Name;
		public float Duration;
		public float Strength;
	}

	/// <summary>
	/// Plays the named shake preset on the camera.
	/// </summary>
	public class ProCamera2DShake : MonoBehaviour
	{
		public static ProCamera2DShake Instance;

		public List<ShakePreset> ShakePresets = new List<ShakePreset>();
		private ShakePreset current;
		private float timeLeft;
		private Vector3 offset;

		private void Awake()
		{
			Instance = this;
		}

		public void Shake(string presetName)
		{
			var preset = ShakePresets.Find(p => p.Name == presetName);
			if (preset == null)
			{
				Debug.Log("No shake preset named " + presetName);
				return;
			}
			current = preset;
			timeLeft = preset.Duration;
		}

		private void LateUpdate()
		{
			transform.position -= offset;
			offset = Vector3.zero;
			if (timeLeft > 0)
			{
				timeLeft -= Time.deltaTime;
				offset = Random.insideUnitSphere * current.Strength;
				transform.position += offset;
			}
		}
	}

	/// <summary>
	/// Shows a Vector2 as a range between min and max in the inspector.
	/// </summary>
	public class MinMaxSliderAttribute : PropertyAttribute
	{
		public readonly float Min;
		public readonly float Max;

		public MinMaxSliderAttribute(float min, float max)
		{
			Min = min;
			Max = max;
		}
	}
}
