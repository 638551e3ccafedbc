/*
 * Makes the playable for one camera-target clip. ScriptPlayable.Create clones the template, and
 * the clone then gets the clip reference and the scene Transform resolved from the exposed
 * reference.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class PC2DAddOrRemoveCameraTargetClip : PlayableAsset, ITimelineClipAsset
{
    public TimelineClip ClipReference { get; set; }

    public ExposedReference<Transform> cameraTarget;

    /// <summary>
    /// Edited in the Inspector; each playable works on its own copy, not on this instance.
    /// </summary>
    public PC2DAddOrRemoveCameraTargetBehaviour template = new PC2DAddOrRemoveCameraTargetBehaviour();

    public ClipCaps clipCaps
    {
        // No blending, extrapolation or other clip features are offered.
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>.Create(graph, template);
        var clone = playable.GetBehaviour();

        clone.ClipReference = ClipReference;
        // Exposed references resolve through the graph's resolver, which binds the asset to the
        // scene object.
        clone.cameraTarget = cameraTarget.Resolve(graph.GetResolver());

        return playable;
    }
}
