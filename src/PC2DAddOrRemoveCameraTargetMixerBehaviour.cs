/*
 * Fires each clip's camera action once, when playback crosses the clip's start. It compares the
 * previous frame's director time with the current one and acts on clips where previous <= start <
 * current, only in play mode. For example, times 1.9 then 2.05 fire a clip starting at 2.0, and
 * the next frame's 2.05 no longer qualifies.
 */
using UnityEngine;
using UnityEngine.Playables;
using Com.LuisPedroFonseca.ProCamera2D;

public class PC2DAddOrRemoveCameraTargetMixerBehaviour : PlayableBehaviour
{
    /// <summary>
    /// Director time from the previous frame; starting at 0 lets a clip at time 0 fire on the first
    /// frame that advances.
    /// </summary>
    private float _currentTime = 0;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        var inputCount = playable.GetInputCount();

        // The graph's root playable supplies the timeline time for the whole timeline, not
        // clip-local time.
        var playableDirector = playable.GetGraph().GetRootPlayable(0);

        var currentTime = (float)playableDirector.GetTime();

        for (int i = 0; i < inputCount; i++)
        {
            // Every input is cast to the camera-target behaviour type.
            var inputPlayable = (ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>)playable.GetInput(i);

            var input = inputPlayable.GetBehaviour();

            if (Application.isPlaying && _currentTime <= input.ClipStartTime && currentTime > input.ClipStartTime)
            {
                if (input.action == PC2DAddOrRemoveCameraTarget.Add)
                {
                    ProCamera2D.Instance.AddCameraTarget(input.cameraTarget);
                }
                else
                {
                    ProCamera2D.Instance.RemoveCameraTarget(input.cameraTarget);
                }
            }
        }

        // Stored after the loop, so seeking backward lowers it and a clip fires again when crossed
        // forward.
        _currentTime = currentTime;
    }
}
