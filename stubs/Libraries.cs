// Stand-ins for outside Unity packages that no registry here serves, each with only the members the game
// calls: LeanTween (tweens), PathologicalGames.PoolManager (object pools), I2 Localization (terms from
// Terms.csv beside the program), PlayerPrefsX (bools in PlayerPrefs) and the vehicle package's SoundController.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>A running tween, driven by the frames of its object; it stops when the object is destroyed.</summary>
public class LTDescr : MonoBehaviour
{
    internal float duration, elapsed;
    internal Action<float> apply;
    Action<float> onUpdate;
    Action onComplete;

    public LTDescr setOnUpdate(Action<float> action) { onUpdate = action; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

    internal void Value(float from, float to, float progress) => onUpdate?.Invoke(from + (to - from) * progress);

    void Update()
    {
        elapsed += Time.deltaTime;
        float progress = duration > 0 ? Mathf.Min(1, elapsed / duration) : 1;
        apply(progress);
        if (progress < 1) return;
        Destroy(this);
        onComplete?.Invoke();
    }
}

public static class LeanTween
{
    static LTDescr Add(GameObject go, float time, Action<float> apply)
    {
        var tween = go.AddComponent<LTDescr>();
        tween.duration = time;
        tween.apply = apply;
        return tween;
    }

    static LTDescr Move(GameObject go, Vector3 to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
    {
        Vector3 from = get(go.transform);
        return Add(go, time, p => set(go.transform, from + (to - from) * p));
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Move(go, to, time, t => t.localPosition, (t, v) => t.localPosition = v);
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Move(go, to, time, t => t.eulerAngles, (t, v) => t.eulerAngles = v);

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Vector3 at = go.transform.localPosition;
        return moveLocal(go, new Vector3(at.x, to, at.z), time);
    }

    public static LTDescr rotateY(GameObject go, float to, float time)
    {
        Vector3 at = go.transform.eulerAngles;
        return rotateLocal(go, new Vector3(at.x, to, at.z), time);
    }

    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        var tween = Add(go, time, null);
        tween.apply = p => tween.Value(from, to, p);
        return tween;
    }
}

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        /// <summary>
        /// An unknown pool name makes a new empty pool here; in PoolManager a pool must already
        /// exist, and looking up a missing one throws.
        /// </summary>
        public SpawnPool this[string name] => pools.TryGetValue(name, out var pool) ? pool : pools[name] = new SpawnPool();
    }

    /// <summary>Spawn reuses a despawned instance of the prefab, else makes one; Despawn deactivates it.</summary>
    public class SpawnPool
    {
        readonly List<(GameObject prefab, Transform instance)> items = new List<(GameObject, Transform)>();

        public Transform Spawn(Transform prefab) => Spawn(prefab.gameObject);

        public Transform Spawn(GameObject prefab)
        {
            items.RemoveAll(i => i.instance == null);
            var item = items.FirstOrDefault(i => i.prefab == prefab && !i.instance.gameObject.activeSelf);
            if (item.instance is null) items.Add(item = (prefab, Object.Instantiate(prefab).transform));
            item.instance.gameObject.SetActive(true);
            return item.instance;
        }

        public void Despawn(Transform instance) => instance.gameObject.SetActive(false);
    }
}

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        static readonly Dictionary<string, string> terms = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Terms.csv"))
            .Skip(1).Select(l => l.Split(',', 2)).ToDictionary(p => p[0], p => p[1]);

        public static string Get(string term) => terms.GetValueOrDefault(term);
    }
}

public static class PlayerPrefsX
{
    public static bool GetBool(string key, bool defaultValue) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
}

public class SoundController : MonoBehaviour
{
    public AudioClip engineThrottle;
    public float engineThrottlePitchFactor;
    public float engineThrottleVolume;
}
