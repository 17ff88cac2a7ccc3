/*
 * Manages the stage's physics objects, pedestrians, enemy cars and stage objects across game
 * states. Awake collects every Rigidbody under objects tagged DynamicObjectParent, records their
 * starting poses, attaches collision detectors to some tagged ones and reads the ground height.
 * Title and retry spawn humans and cars at scene spawn points and initialise stage objects. Result
 * and retry restore bodies to their recorded poses and destroy what was spawned. While in game,
 * each physics step checks a rotating slice of each group and activates only those near the
 * player, spreading distance checks over many steps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class StageMgr : ManagerBase<StageMgr>
{
    /// <summary>
    /// allRigidbody and backupPosRot are parallel arrays: entry i of backupPosRot holds the
    /// recorded pose of entry i of allRigidbody.
    /// </summary>
    private Rigidbody[] allRigidbody;
    private BackupPosRot[] backupPosRot;
    private StageObjectBase[] stageObjectList;

    /// <summary>
    /// Counts every physics step in any state and picks which slice the distance checks examine.
    /// </summary>
    private int fixedUpdateCnt;

    [SerializeField]
    private Human humanPrefab;
    private List<Human> humanList = new List<Human>();

    private HumanSpawnData[] humanSpawnPoss;

    [SerializeField]
    private EnemyCar enemyCarPrefab;
    private EnemyCarSpawnData[] enemyCarSpawnPoss;
    private List<EnemyCar> enemyCarList = new List<EnemyCar>();

    //一番上にある地面のY
    private float groundTopPosY;

    protected override void Awake()
    {
        base.Awake();
        if(this.allRigidbody == null)
        {
            this.initAllDynamicObject();
        }

        this.initGroundData();

        // This must follow initAllDynamicObject, since it walks the array that call builds.
        this.InitCollisionEventDetectors();
    }

    protected override void InitTitle()
    {
        base.InitTitle();
        // Spawn points are searched once and cached. FindObjectsOfType returns only active
        // objects, so inactive spawn points are never cached.
        if(humanSpawnPoss == null)
        {
            this.initHumanSpawnPos();
        }

        if(this.enemyCarSpawnPoss == null)
        {
            this.initEnemyCar();
        }

        this.SpawnAllHuman();
        this.SpawnAllCar();

        initStageObjects();
    }

    protected override void InitInGame()
    {
        base.InitInGame();
        // At run start, every body farther than 150 from the player is deactivated in one pass;
        // the per-step updates maintain that afterwards.
        this.disableAllFarObject();
        
    }

    protected override void EndResult()
    {
        base.EndResult();

        this.ResetAllDynamicObject();
        this.SleepAllDynamicObject();
        // Sleep is repeated after the next physics step, so bodies woken during that step start
        // the next round asleep.
        StartCoroutine(this.SleepLate());
        this.DestroyAllHuman();
        this.DestroyAllCar();

        this.endStageObjects();

    }

    protected override void InitRetry()
    {
        base.InitRetry();

        // Retry runs the same teardown as EndResult, then the same setup as InitTitle, reusing the
        // cached spawn points.
        this.ResetAllDynamicObject();
        this.SleepAllDynamicObject();
        StartCoroutine(this.SleepLate());
        this.DestroyAllHuman();
        this.DestroyAllCar();
        this.endStageObjects();


        if(humanSpawnPoss == null)
        {
            this.initHumanSpawnPos();
        }

        if(this.enemyCarSpawnPoss == null)
        {
            this.initEnemyCar();
        }

        this.SpawnAllHuman();
        this.SpawnAllCar();
        this.initStageObjects();
    }

    private void initAllDynamicObject()
    {
        List<Rigidbody> rigidbodyList = new List<Rigidbody>();

        //指定したTag付きのオブジェクトをルートとして、すべてのRigidbodyを探索する
        GameObject[] objs = GameObject.FindGameObjectsWithTag("DynamicObjectParent");
        foreach(GameObject obj in objs)
        {
            // GetComponentsInChildren includes the root's own Rigidbody and, by default, only
            // active children.
            rigidbodyList.AddRange(obj.GetComponentsInChildren<Rigidbody>());
        }

        this.allRigidbody = rigidbodyList.ToArray();
        this.SleepAllDynamicObject();
        // Poses are recorded from the scene's initial layout; ResetAllDynamicObject returns bodies
        // to them.
        this.BackupAllDynamicObject();
    }

    private void SleepAllDynamicObject()
    {
        for(int i = 0; i < this.allRigidbody.Length; i++)
        {
            this.allRigidbody[i].Sleep();
        }
    }

    IEnumerator SleepLate()
    {
        yield return new WaitForFixedUpdate();
        this.SleepAllDynamicObject();
    }

    private void BackupAllDynamicObject()
    {
        this.backupPosRot = new BackupPosRot[this.allRigidbody.Length];
        for(int i = 0; i < this.allRigidbody.Length; i++)
        {
            this.backupPosRot[i] = new BackupPosRot(this.allRigidbody[i].transform.position, this.allRigidbody[i].transform.rotation);
        }
    }

    private void ResetAllDynamicObject()
    {
        for(int i = 0; i < this.allRigidbody.Length; i++)
        {
            Rigidbody rigit = this.allRigidbody[i];
            BackupPosRot back = this.backupPosRot[i];
            // Only bodies that moved are teleported and have their velocities zeroed; detectors
            // are reset on every body either way.
            if(rigit.transform.position != back.pos || rigit.transform.rotation != back.rot)
            {
                rigit.velocity = Vector3.zero;
                rigit.angularVelocity = Vector3.zero;
                rigit.transform.position = back.pos;
                rigit.transform.rotation = back.rot;
            }

            CollisionEventDetector detector = rigit.gameObject.GetComponent<CollisionEventDetector>();
            if(detector != null)
            {
                detector.OnReset();
            }
        }
    }

    private void InitCollisionEventDetectors()
    {
        for(int i = 0; i < this.allRigidbody.Length; i++)
        {
            Rigidbody rigit = this.allRigidbody[i];
            // Only bodies tagged StageObject_WoodBox, StageObject_Barrel, StageObject_Fence or
            // StageObject_Poll get a CollisionEventDetector, which ResetAllDynamicObject later
            // resets.
            switch(rigit.gameObject.tag)
            {
                case "StageObject_WoodBox":
                case "StageObject_Barrel":
                case "StageObject_Fence":
                case "StageObject_Poll":
                    rigit.gameObject.AddComponent<CollisionEventDetector>();
                    break;
            }
        }
    }

    void FixedUpdate()
    {
        this.fixedUpdateCnt++;

        if(SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.InGame)
        {
            // The four groups use different slice sizes per step: 100 bodies, 10 humans, 1 car and
            // 1 stage object.
            this.updateDisableFarRigidObject();

            this.updateDisableFarHuman();

            this.updateDisableFarCar();

            this.updateDisableFarStageObject();
        }
    }

    private void disableAllFarObject()
    {
        for(int i = 0; i < this.allRigidbody.Length; i++)
        {
            Rigidbody rigid = this.allRigidbody[i];
            // Radius 150 applies to physics bodies; humans, cars and stage objects use 100.
            bool isActive = SingletonMonoBehaviour<PlayerMgr>.Instance.IsInPlayer(rigid.transform, 150f, true);
            rigid.gameObject.SetActive(isActive);
            if(isActive)
            {
                rigid.Sleep();
            }
        }
    }

    private void updateDisableFarRigidObject()
    {
        int skipNum = 100;
        for(int i = 0; i < skipNum; i++)
        {
            // Each step takes the next 100 indices, wrapping around. With 250 bodies, step 3
            // checks indices 300–399 mod 250, that is 50–149.
            Rigidbody rigid = this.allRigidbody[(this.fixedUpdateCnt * skipNum + i) % this.allRigidbody.Length];
            // Only sleeping bodies are toggled, so a body still moving after a hit is not switched
            // off mid-motion.
            if(rigid.IsSleeping())
            {
                bool isActive = SingletonMonoBehaviour<PlayerMgr>.Instance.IsInPlayer(rigid.transform, 150f, true);
                bool prevState = rigid.gameObject.activeSelf;
                rigid.gameObject.SetActive(isActive);
                // A body re-enabled this step is put to sleep at once so it stays still until
                // disturbed.
                if(prevState == false && isActive == true)
                {
                    rigid.Sleep();
                }
            }
        }
    }

    private void initHumanSpawnPos()
    {
        this.humanSpawnPoss = FindObjectsOfType<HumanSpawnData>();
    }

    private void SpawnAllHuman()
    {
        foreach(HumanSpawnData point in this.humanSpawnPoss)
        {
            this.humanList.Add(this.SpawnOneHuman(point));
        }
    }

    private Human SpawnOneHuman(HumanSpawnData spawnData)
    {
        Human human = Instantiate(this.humanPrefab);
        human.transform.position = spawnData.transform.position;
        human.SetHumanType(spawnData);
        return human;
    }

    private void DestroyAllHuman()
    {
        foreach(var human in this.humanList)
        {
            Destroy(human.gameObject);
        }
        this.humanList.Clear();
    }

    private void updateDisableFarHuman()
    {
        int skipNum = 10;
        for(int i = 0; i < skipNum; i++)
        {
            // Ten humans per step are chosen by the same wrapping index. SetActive is called on
            // every check, without a change test.
            Human human = this.humanList[(this.fixedUpdateCnt * skipNum + i) % this.humanList.Count];
            bool isActive = SingletonMonoBehaviour<PlayerMgr>.Instance.IsInPlayer(human.transform, 100f, true);
            human.gameObject.SetActive(isActive);
        }
    }

    private void initEnemyCar()
    {
        this.enemyCarSpawnPoss = FindObjectsOfType<EnemyCarSpawnData>();
    }

    private void SpawnAllCar()
    {
        foreach(EnemyCarSpawnData ePoint in this.enemyCarSpawnPoss)
        {
            this.enemyCarList.Add(this.spawnOneEnemyCar(ePoint));
        }
    }

    private EnemyCar spawnOneEnemyCar(EnemyCarSpawnData data)
    {
        EnemyCar obj = Instantiate(this.enemyCarPrefab);
        obj.transform.position = data.transform.position;
        obj.transform.rotation = data.transform.rotation;
        obj.Init(data);
        return obj;
    }

    private void DestroyAllCar()
    {
        foreach(var car in this.enemyCarList)
        {
            Destroy(car.gameObject);
        }
        this.enemyCarList.Clear();
    }


    void updateDisableFarCar()
    {
        int skipNum = 1;
        for(int i = 0; i < skipNum; i++)
        {
            // One car per step, so with 40 cars each car is checked every 40 physics steps.
            EnemyCar car = this.enemyCarList[(this.fixedUpdateCnt * skipNum + i) % this.enemyCarList.Count];
            bool isActive = SingletonMonoBehaviour<PlayerMgr>.Instance.IsInPlayer(car.transform, 100f, true);
            // The near and far callbacks fire only when the active state actually flips, not on
            // every check.
            bool isChange = car.gameObject.activeSelf != isActive;

            if(isChange)
            {
                car.gameObject.SetActive(isActive);
                if(isActive)
                {
                    car.OnEnableOnNear();
                }
                else
                {
                    car.OnDisableOnFar();
                }
            }
        }
    }

    private void initStageObjects()
    {
        if(this.stageObjectList == null)
        {
            // Stage objects are searched once; later calls reuse the cached array, including
            // objects deactivated since.
            this.stageObjectList = FindObjectsOfType<StageObjectBase>();
        }

        foreach(StageObjectBase obj in this.stageObjectList)
        {
            obj.Init();
        }
        // After Init, every stage object is set near or far at once and gets the matching
        // callback, so none waits for its slice.
        this.disableAllFarStageObject();
    }

    private void endStageObjects()
    {
        foreach(StageObjectBase obj in this.stageObjectList)
        {
            obj.End();
        }
    }

    private void updateDisableFarStageObject()
    {
        int skipNum = 1;
        for(int i = 0; i < skipNum; i++)
        {
            // Same one-per-step wrapping scan as the cars, with the same radius and change-only
            // callbacks.
            StageObjectBase obj = this.stageObjectList[(this.fixedUpdateCnt * skipNum + i) % this.stageObjectList.Length];
            bool isActive = SingletonMonoBehaviour<PlayerMgr>.Instance.IsInPlayer(obj.transform, 100f, true);
            bool isChange = obj.gameObject.activeSelf != isActive;

            if(isChange)
            {
                obj.gameObject.SetActive(isActive);
                if(isActive)
                {
                    obj.OnEnableOnNear();
                }
                else
                {
                    obj.OnDisableOnFar();
                }
            }
        }
    }

    private void disableAllFarStageObject()
    {
        for(int i = 0; i < this.stageObjectList.Length; i++)
        {
            StageObjectBase obj = this.stageObjectList[i];
            bool isActive = SingletonMonoBehaviour<PlayerMgr>.Instance.IsInPlayer(obj.transform, 100f, true);
            obj.gameObject.SetActive(isActive);
            if(isActive)
            {
                obj.OnEnableOnNear();
            }
            else
            {
                obj.OnDisableOnFar();
            }
        }
    }

    private void initGroundData()
    {
        GameObject ground = GameObject.FindWithTag("StageObject_Soil");
        if(ground)
        {
            BoxCollider col = ground.GetComponent<BoxCollider>();
            // The top of the box in world Y is position.y plus center.y plus half of size.y. A
            // ground at y 0 with center −1 and size 2 has its top at 0.
            this.groundTopPosY = ground.transform.position.y + col.center.y + col.size.y / 2f;
        }
        else
        {
            // Without a ground object, groundTopPosY keeps its default of 0.
            Debug.LogError("Cannnot find ground gameobject");
        }
    }

    public float GetGroundTopPosY()
    {
        return this.groundTopPosY;
    }
}

/// <summary>
/// World position and rotation of a body as recorded in initAllDynamicObject.
/// </summary>
public class BackupPosRot
{
    public Vector3 pos;
    public Quaternion rot;

    public BackupPosRot(Vector3 _pos, Quaternion _rot)
    {
        this.pos = _pos;
        this.rot = _rot;
    }
}
