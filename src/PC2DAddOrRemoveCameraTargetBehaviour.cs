/*
 * Holds each Timeline clip's data: the camera target and whether to add or remove it. The track
 * supplies ClipReference through the clip asset, which lets the mixer read the clip's start time.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class PC2DAddOrRemoveCameraTargetBehaviour : PlayableBehaviour
{
    public TimelineClip ClipReference { get; set; }

    public Transform cameraTarget = null;
    public PC2DAddOrRemoveCameraTarget action = PC2DAddOrRemoveCameraTarget.Add;

    public float ClipStartTime
    {
        // ClipReference must already be set; the track assigns it before the clip's playables are
        // made.
        get { return (float)ClipReference.start; }
    }

    public override void OnGraphStart(Playable playable)
    {
        // Renames the clip when the graph starts so the timeline shows which action it performs.
        ClipReference.displayName = action == PC2DAddOrRemoveCameraTarget.Add ? "Add Camera Target" : "Remove Camera Target";
        base.OnGraphStart(playable);
    }
}
