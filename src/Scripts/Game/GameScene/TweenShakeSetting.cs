using System;

// Arguments of a punch or shake tween, set on the Board (bombPunch, itemShakePosition).
[Serializable]
public class TweenShakeSetting
{
    public float duration = 0.3f;
    public float strength = 0.1f;
    public int vibrato = 10;
    public float randomness = 90f;
    public bool snapping;
}
