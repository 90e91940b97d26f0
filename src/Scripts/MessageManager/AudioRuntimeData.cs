/*
 * Per-clip play settings plus the last play time. The three-argument constructor chains to the
 * full one with no priority list, interval 0, volume scale 1 and clipLength -1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音效播放的运行时数据：上次播放时间、最小间隔、优先级更高的音效
/// </summary>
public class AudioRuntimeData
{
    public float lastedPlayTime;
    /// <summary>
    /// 这些音效正在播放时，本音效不播
    /// </summary>
    public List<string> listPriorityClip;
    public float playInterval;
    public float volumeScale = 1f;
    /// <summary>
    /// 播放后压住其他音效的时长
    /// </summary>
    public float clipLength;

    public AudioRuntimeData(AudioClip clip, string path, float lastedPlayTime)
        : this(clip, path, lastedPlayTime, null, 0f, 1f, -1f)
    {
    }

    public AudioRuntimeData(AudioClip clip, string path, float lastedPlayTime, List<string> listPriorityClip, float playInterval, float volumeScale, float clipLength)
    {
        this.lastedPlayTime = lastedPlayTime;
        this.listPriorityClip = listPriorityClip;
        this.playInterval = playInterval;
        this.volumeScale = volumeScale;
        // -1：取音效本身的长度
        if (clipLength < 0f)
        {
            // Any negative value, not just -1, picks the clip's own length, or 0 for a null clip;
            // e.g. a 2.5 s clip given -1 stores 2.5, while an explicit 0.8 stays 0.8.
            clipLength = clip != null ? clip.length : 0f;
        }
        this.clipLength = clipLength;
    }
}
