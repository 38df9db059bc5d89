/*
 * Measures frame rate while clones of a template object are active, and stores the averages in
 * PlayerPrefs. StartBenchmark clones the object, moves this component's object to the scene root
 * so it survives scene loads, and starts the FpsCounter coroutine. The coroutine samples while
 * IsUpdateBenchmark allows it, saves the results, runs the callback, and finally destroys this
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Benchmark : MonoBehaviour
{
    [SerializeField]
    private GameObject benchmarkObject = null;

    /// <summary>
    /// Sampling budget in seconds. The sampling loops count it down, and nothing restores it
    /// afterwards.
    /// </summary>
    [SerializeField]
    [Range(1, 5)]
    private float benchmarkTime = 2f;

    [SerializeField]
    [Range(5, 50)]
    private int objectsCount = 10;

    /// <summary>
    /// Each entry is one rounded frames-per-second sample, and the average of each list is what
    /// gets saved.
    /// </summary>
    private readonly List<float> benchmarkFpsResults = new List<float>();
    private readonly List<float> battleFpsResults = new List<float>();

    private EBenchmarkStatus benchmarkStatus = EBenchmarkStatus.LoadingScene;

    public void StartBenchmark(Action callback, int benchmarkVersion)
    {
        benchmarkObject.gameObject.SetActive(true);
        benchmarkStatus = EBenchmarkStatus.LoadingScene;

        for (var i = 0; i < objectsCount; i++)
        {
            Instantiate(benchmarkObject, benchmarkObject.transform.parent);
        }

        // DontDestroyOnLoad works only on root objects, so the object is detached from its parent
        // first.
        transform.parent = null;
        DontDestroyOnLoad(gameObject);

        StartCoroutine(FpsCounter(callback, benchmarkVersion));
    }

    private IEnumerator FpsCounter(Action callback, int benchmarkVersion)
    {
        // Waits one frame so that sampling starts after the frame that created the clones.
        yield return null;
        while (IsUpdateBenchmark())
        {
            benchmarkTime -= Time.deltaTime;

            // Each sample divides the frames counted across a wait of about one frame by the real
            // time elapsed. For example, 3 frames in 0.05 s gives 60.
            var lastFrameCount = Time.frameCount;
            var lastTime = Time.realtimeSinceStartup;

            yield return new WaitForSeconds(Time.deltaTime);

            var timeSpan = Time.realtimeSinceStartup - lastTime;
            var frameCount = Time.frameCount - lastFrameCount;
            benchmarkFpsResults.Add(Mathf.RoundToInt(frameCount / timeSpan));
        }

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        // The cast truncates, so an average of 59.7 is stored as 59.
        PlayerPrefs.SetInt("BenchmarkFPS", (int) benchmarkFpsResults.Average());
        PlayerPrefs.Save();

        callback.SafeInvoke();
        benchmarkStatus = EBenchmarkStatus.MenuScene;

        var delay = new WaitForSeconds(5f);
        while (IsUpdateBenchmark())
        {
            yield return delay;
        }

        benchmarkStatus = EBenchmarkStatus.BattleScene;

        while (IsUpdateBenchmark())
        {
            benchmarkTime -= Time.deltaTime;

            var lastFrameCount = Time.frameCount;
            var lastTime = Time.realtimeSinceStartup;

            yield return new WaitForSeconds(Time.deltaTime);

            var timeSpan = Time.realtimeSinceStartup - lastTime;
            var frameCount = Time.frameCount - lastFrameCount;
            battleFpsResults.Add(Mathf.RoundToInt(frameCount / timeSpan));
        }

        // Average throws on an empty list, so BattleFPS is written only when at least one sample
        // exists.
        if (battleFpsResults != null && battleFpsResults.Count > 0)
        {
            PlayerPrefs.SetInt("BattleFPS", (int) battleFpsResults.Average());
        }

        // Records the version number passed to StartBenchmark before the whole object is
        // destroyed.
        PlayerPrefs.SetInt("Benchmark", benchmarkVersion);
        PlayerPrefs.Save();
        Destroy(gameObject);
    }

    /// <summary>
    /// Only LoadingScene with budget left keeps a sampling loop running. Every other listed state
    /// stops it, and an unlisted value throws.
    /// </summary>
    private bool IsUpdateBenchmark()
    {
        switch (benchmarkStatus)
        {
            case EBenchmarkStatus.LoadingScene:
                return benchmarkTime > 0;

            case EBenchmarkStatus.MenuScene:
                return false;

            case EBenchmarkStatus.BattleScene:
                return false;

            case EBenchmarkStatus.Undefined:
                return false;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private enum EBenchmarkStatus
    {
        /// <summary>
        /// Undefined is the enum's default value.
        /// </summary>
        Undefined,
        LoadingScene,
        MenuScene,
        BattleScene
    }
}
