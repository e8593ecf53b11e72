/// <summary>
/// Easing functions: value runs from 0 to 1 and the result from start to end.
/// </summary>
public static class Tween
{
    public static float EaseOutCubic(float start, float end, float value)
    {
        value--;
        end -= start;
        return end * (value * value * value + 1) + start;
    }
}
