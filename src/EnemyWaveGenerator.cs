/*
 * Spawns a wave of enemy elements one at a time on a timer, then starts the next root generator
 * once the wave is done. GenerateElements schedules GeneratorTick after WarmupTime and then every
 * WaveTimeGapInSeconds. Each tick instantiates the next entry of Elements, runs any Generator on
 * it, and hooks its Destructable's events to count losses. After the last element, the next wave
 * starts either after a computed wait or, when DelayNextWave is set, once all children are gone. A
 * root generator starts itself at Start; any other one starts when Generate is called.
 */
using UnityEngine;

public class EnemyWaveGenerator : MultiGenerator {
    public float WarmupTime = 3.0f;
    public float WaveTimeGapInSeconds = 1.5f;

    /// <summary>
    /// This is the warmup plus one gap per element, so four elements take 3 + 1.5 * 4 = 9 seconds.
    /// Parent waves add it up in CalculateNextWaitTime.
    /// </summary>
    public float TotalTime {
        get {
            return WarmupTime + WaveTimeGapInSeconds * ElementsCount;
        }
    }

    public float NextWaveWait;
    public bool DelayNextWave = false;

    private int NextElementIndex = 0;
    private int _DestroyedShips = 0;
    private int _KilledShips = 0;
    private int _SpawnedShips = 0;

    public Generator NextRootElement;
    public Transform NextRootTransform;

    public bool RootGenerator;
    /// <summary>
    /// Set on application quit so that destruction events fired during exit are not counted.
    /// </summary>
    private bool ShuttingDown = false;

    private void Start() {
        ShuttingDown = false;
        if (RootGenerator) {
            GenerateElements(0);
        }
    }

    /// <summary>
    /// Adds each child wave generator's TotalTime, and for each random-element child the time of
    /// the first wave found inside it, on top of the padding. Each call overwrites NextWaveWait.
    /// </summary>
    public float CalculateNextWaitTime() {
        NextWaveWait = .5f;//for some buffer padding
        foreach (Transform transformElement in transform) {
            if (transformElement.GetComponent<EnemyWaveGenerator>() != null) {
                NextWaveWait += transformElement.GetComponent<EnemyWaveGenerator>().TotalTime;
            }
            if (transformElement.GetComponent<RandomElementGenerator>() != null) {
                NextWaveWait += GetRandomElementTotalTime(transformElement.GetComponent<RandomElementGenerator>());
            }
        }
        return NextWaveWait;
    }

    public override void Generate(int depth) {
        GenerateElements(0);
    }

    /// <summary>
    /// Follows only the first child that is a wave or random-element generator, descending through
    /// nested random elements. Returns 0 if no such child is found.
    /// </summary>
    public float GetRandomElementTotalTime(RandomElementGenerator generator) {
        foreach (Transform transformElement in generator.transform) {
            if (transformElement.GetComponent<EnemyWaveGenerator>() != null) {
                return transformElement.GetComponent<EnemyWaveGenerator>().TotalTime;
            }
            if (transformElement.GetComponent<RandomElementGenerator>() != null) {
                return GetRandomElementTotalTime(transformElement.GetComponent<RandomElementGenerator>());
            }
        }
        return 0;
    }

    private void CheckChildCount() {
        if (transform.childCount == 0) {
            Destroy(gameObject);
        }
    }

    private void OnApplicationQuit() {
        ShuttingDown = true;
    }

    public void GenerateElements(int depth) {
        InvokeRepeating("GeneratorTick", WarmupTime, WaveTimeGapInSeconds);
    }

    /// <summary>
    /// Copies DelayNextWave from a spawned wave generator, or from the first Generator child of a
    /// spawned random element, into this generator. Otherwise it leaves the field unchanged and
    /// returns false.
    /// </summary>
    public bool HandleGeneratedDelay(GameObject generated) {
        if (generated.GetComponent<EnemyWaveGenerator>() != null) {
            DelayNextWave = generated.GetComponent<EnemyWaveGenerator>().DelayNextWave;
            return DelayNextWave;
        }
        if (generated.GetComponent<RandomElementGenerator>() != null) {
            foreach (Transform transform in generated.transform) {
                if (transform.GetComponent<Generator>() != null) {
                    return HandleGeneratedDelay(transform.gameObject);
                }
            }
        }
        return false;
    }

    private void GeneratorTick() {
        var elementPrefab = Elements[NextElementIndex++];//generate and then increment
        var generated = GenerateElement(elementPrefab);
        if (generated != null && generated.GetComponent<Generator>() != null) {
            generated.GetComponent<Generator>().Generate(0);
            // Runs before the end check below, so a spawned delayed wave makes this wave also wait
            // for its children.
            HandleGeneratedDelay(generated.gameObject);
            if (elementPrefab.GetComponent<RandomElementGenerator>() != null) {
                generated.GetComponent<RandomElementGenerator>().InvokeElementCountCheck();
            }
        }
        if (generated != null) {
            // Parenting without keeping world position turns the instance's world coordinates into
            // local ones. Elements that have a Destructable are later moved to the local origin by
            // EnemyWaveElementPositioner.
            generated.transform.SetParent(transform, false);
        }
        // After the last element, ticking stops. StartNextWave is then either scheduled after the
        // computed wait or reached through a 0.5 s poll for an empty child list.
        if (NextElementIndex >= Elements.Count) {
            CalculateNextWaitTime();
            CancelInvoke("GeneratorTick");
            if (!DelayNextWave)
                Invoke("StartNextWave", NextWaveWait);
            else
                InvokeRepeating("ElementCountCheck", 0, 0.5f);
        }
    }

    private void ElementCountCheck() {
        if (transform.childCount == 0) {
            StartNextWave();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A RootGeneratorSwitcher on this object replaces NextRootElement with a weighted roll. The
    /// new root is placed at NextRootTransform, or here if that is unset, under this object's
    /// parent. Nothing is spawned during a level load.
    /// </summary>
    private void StartNextWave() {
        if (gameObject.GetComponent<RootGeneratorSwitcher>() != null) {
            NextRootElement = gameObject.GetComponent<RootGeneratorSwitcher>().RootTable.RollElement().GetComponent<Generator>();
        }
        if (NextRootElement != null && !Application.isLoadingLevel) {
            GameObject newRoot = Instantiate(NextRootElement.gameObject) as GameObject;
            var source = NextRootTransform == null ? transform : NextRootTransform;
            newRoot.transform.position = source.position;
            newRoot.transform.rotation = source.rotation;
            newRoot.transform.parent = transform.parent;
        }
    }

    /// <summary>
    /// Counts each OnDestroyed event. When the count reaches Elements.Count the wave destroys
    /// itself, and it starts the next wave first only in delayed mode.
    /// </summary>
    private void OnElementDestoyed(Destructable Source) {
        if (!ShuttingDown) {
            _DestroyedShips++;
            if (_DestroyedShips == Elements.Count) {
                if (DelayNextWave) {
                    StartNextWave();
                }
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Counts OnDestruction events separately. When the count reaches Elements.Count, the
    /// SessionTrecker, if any, is told the wave was cleared.
    /// </summary>
    private void OnElementKilled(Destructable Source) {
        if (!ShuttingDown) {
            _KilledShips++;
            if (_KilledShips == Elements.Count) {
                SessionTrecker sessionRef = FindObjectOfType<SessionTrecker>();
                if (sessionRef != null) {
                    sessionRef.OnEnemyWaveCleared();
                }
            }
        }
    }

    /// <summary>
    /// Spawns the element 250 units along negative z from this generator. When a Destructable child
    /// is found, its HP rises by 20% per point of ScoreMultiplier (MaxHP 100 at multiplier 3
    /// becomes 100 + 60 = 160), it is healed, and its events are hooked. Other elements are moved
    /// to the world origin.
    /// </summary>
    private GameObject GenerateElement(GameObject elementPrefab) {
        if (elementPrefab == null) return null;
        var offsetPosition = new Vector3(0, 0, -250f);
        var element = Instantiate(elementPrefab, transform.position + offsetPosition, transform.rotation) as GameObject;
        var destructable = element.transform.GetChild("Destructable");
        if (destructable != null) {
            element.AddComponent<EnemyWaveElementPositioner>();
            var destructableRef = destructable.GetComponent<Destructable>();
            if (destructableRef != null) {
                var session = FindObjectOfType<SessionTrecker>();
                if (session != null) {
                    destructableRef.MaxHP += Mathf.RoundToInt(destructableRef.MaxHP * 0.2f * session.ScoreMultiplier);
                    destructableRef.Heal(destructableRef.MaxHP);
                }
                destructableRef.OnDestroyed += OnElementDestoyed;
                destructableRef.OnDestruction += OnElementKilled;
                _SpawnedShips++;
            }
        } else {
            //protect against destructables with no root wrapping
            element.transform.position = Vector3.zero;
        }
        OnElementGenerated(element);
        return element;
    }

    /// <summary>
    /// A hook for subclasses, called after each element is set up and before it is parented.
    /// </summary>
    protected virtual void OnElementGenerated(GameObject GeneratedElement) { }
}
