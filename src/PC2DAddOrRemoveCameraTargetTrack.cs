/*
 * Defines the Timeline track that accepts only camera-target clips. Before making its mixer it
 * writes each clip into its asset's ClipReference, which the clip asset then copies into each
 * behaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackClipType(typeof(PC2DAddOrRemoveCameraTargetClip))]
[TrackColor(1f, 0f, 0.340333855f)]
public class PC2DAddOrRemoveCameraTargetTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        foreach (var clip in GetClips())
        {
            var asset = clip.asset as PC2DAddOrRemoveCameraTargetClip;
            // Clips whose asset is not the camera-target type are skipped.
            if (asset != null)
            {
                asset.ClipReference = clip;
            }
        }
        // The mixer gets one input per clip and does the actual add or remove calls.
        return ScriptPlayable<PC2DAddOrRemoveCameraTargetMixerBehaviour>.Create(graph, inputCount);
    }
}
