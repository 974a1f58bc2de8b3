// Stand-in for iTween: linear tweens of position, scale and rotation that remove themselves when done.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { Move, Scale, RotateTo, RotateBy, Shake }

    private Kind kind;
    private Vector3 value;
    private Vector3 from;
    private float time;
    private float elapsed;
    private float progress;

    public static void MoveTo(GameObject target, Vector3 position, float time) { Add(target, Kind.Move, position, time); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { Add(target, Kind.Scale, scale, time); }

    public static void RotateTo(GameObject target, Vector3 eulerAngles, float time) { Add(target, Kind.RotateTo, eulerAngles, time); }

    /// <summary>Turns by amount * 360 degrees (amount in full turns) about the object's own axes.</summary>
    public static void RotateBy(GameObject target, Vector3 amount, float time) { Add(target, Kind.RotateBy, amount, time); }

    /// <summary>Jitters within amount, less and less, and ends where it began.</summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { Add(target, Kind.Shake, amount, time); }

    private static void Add(GameObject target, Kind kind, Vector3 value, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.value = value;
        tween.time = time;
    }

    private void Start()
    {
        from = kind == Kind.Scale ? transform.localScale
            : kind == Kind.RotateTo ? transform.rotation.eulerAngles
            : transform.position;
    }

    private void Update()
    {
        float before = progress;
        elapsed += Time.deltaTime;
        progress = time > 0 ? Mathf.Min(elapsed / time, 1f) : 1f;
        switch (kind)
        {
            case Kind.Move:
                transform.position = from + (value - from) * progress;
                break;
            case Kind.Scale:
                transform.localScale = from + (value - from) * progress;
                break;
            case Kind.RotateTo:
                // Angles are interpolated component by component from the start, so a turn from
                // 350 to 10 degrees goes the long way round. iTween itself takes the shortest way.
                transform.rotation = Quaternion.Euler(from + (value - from) * progress);
                break;
            case Kind.RotateBy:
                transform.Rotate(value * 360f * (progress - before));
                break;
            case Kind.Shake:
                Vector3 m = value * (1f - progress);
                transform.position = from + new Vector3(m.x * UnityEngine.Random.Range(-1f, 1f),
                    m.y * UnityEngine.Random.Range(-1f, 1f), m.z * UnityEngine.Random.Range(-1f, 1f));
                break;
        }
        if (progress >= 1f)
        {
            Destroy(this);
        }
    }
}
