/*
 * Builds the 3D side of the scene and the managers. BuildStage lays out a ground box, tagged
 * obstacles near the start with copies Far metres ahead, spawn points, rubble, and the human and
 * car prefabs. BuildPlayers makes nine bike prefabs and nine rider prefabs, and BuildGatya builds
 * the prize-box scene behind the start. These builders store what they make in static fields, and
 * BuildManagers hands those fields to the managers along with the canvas panels, so it must run
 * after all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Example
{
    // The 3D world (stage, bikes and riders, prize box) and the managers.
    public static partial class Scene
    {
        // Far objects lie this far ahead of the start: DebugPanel's 1000 m move brings the bike to them.
        const float Far = 1000f;

        /// <summary>
        /// Filled by BuildStage and BuildPlayers and read only by BuildManagers.
        /// </summary>
        static Transform startPoint;
        static Human humanPrefab;
        static EnemyCar enemyCarPrefab;
        static GarekiData[] garekiList;
        static Player[] playerPrefabs;
        static PlayerHuman[] humanPrefabs;
        static MinimapCamera minimapCameraPrefab;

        static void BuildStage(GameObject root)
        {
            GameObject stage = Obj("Stage", root);
            GameObject ground = Obj("Ground", stage, typeof(BoxCollider));
            ground.tag = "StageObject_Soil";
            BoxCollider groundBox = ground.GetComponent<BoxCollider>();
            // The box is 1 unit tall with its center at -0.5, so its top face lies at y 0; at 4000
            // wide it spans -2000 to 2000 on x and z, which covers the far objects.
            groundBox.center = new Vector3(0, -0.5f, 0);
            groundBox.size = new Vector3(4000, 1, 4000);
            // The start point sits 0.5 above the ground surface.
            startPoint = At(Obj("StartPoint", stage), 0, 0.5f, 0).transform;

            GameObject dynamic = Obj("DynamicObjects", stage);
            dynamic.tag = "DynamicObjectParent";
            string[] kinds = { "WoodBox", "Barrel", "Fence", "Poll" };
            for (int i = 0; i < kinds.Length; i++)
            {
                // Each kind has a near copy and a far copy with the same tag: i = 1 puts Barrel at
                // x 5, z 15 and again at z 1015, both tagged StageObject_Barrel. Commands.Collide
                // takes the nearest object with a tag, so a bike at the start hits the near copy
                // and one moved 1000 m ahead hits the far one.
                At(Obj(kinds[i] + "Near", dynamic, typeof(Rigidbody), typeof(BoxCollider)), 3 + 2 * i, 0.5f, 10 + 5 * i).tag = "StageObject_" + kinds[i];
                At(Obj(kinds[i] + "Far", dynamic, typeof(Rigidbody), typeof(BoxCollider)), 3 + 2 * i, 0.5f, Far + 10 + 5 * i).tag = "StageObject_" + kinds[i];
            }

            // Humans of type 0 and 1 spawn near the start and type 2 far ahead; the two cars get
            // speeds 5 and 8.
            SpawnPoint<HumanSpawnData>(stage, "HumanSpawnNear0", -4, 25, "humanType", 0);
            SpawnPoint<HumanSpawnData>(stage, "HumanSpawnNear1", 4, 35, "humanType", 1);
            SpawnPoint<HumanSpawnData>(stage, "HumanSpawnFar", -4, Far + 25, "humanType", 2);
            SpawnPoint<EnemyCarSpawnData>(stage, "CarSpawnNear", -6, 40, "speed", 5f);
            // Rotating 180 degrees about y turns the far car to face along -z, back toward the
            // start.
            SpawnPoint<EnemyCarSpawnData>(stage, "CarSpawnFar", 6, Far + 40, "speed", 8f).transform.rotation = Quaternion.Euler(0, 180, 0);

            At(Obj("SignNear", stage, typeof(StageObjectBase)), 8, 0, 20);
            At(Obj("SignFar", stage, typeof(StageObjectBase)), 8, 0, Far + 20);

            // The rubble stands at x 0, z 60, 120 and 180, paired in order with disableDistance
            // 100, 1000 and 5000.
            float[] garekiDistance = { 100, 1000, 5000 };
            garekiList = new GarekiData[garekiDistance.Length];
            for (int i = 0; i < garekiList.Length; i++)
            {
                GameObject rubble = At(Obj("Gareki" + i, stage, typeof(BoxCollider)), 0, 0, 60 + 60 * i);
                garekiList[i] = new GarekiData { obj = rubble, disableDistance = garekiDistance[i] };
            }

            humanPrefab = Prefab("Human", false, typeof(BoxCollider)).AddComponent<Human>();
            GameObject[] models = new GameObject[3];
            // The human prefab gets three model children, Model0 to Model2, handed over as models.
            for (int i = 0; i < models.Length; i++) models[i] = Obj("Model" + i, humanPrefab.gameObject);
            Set(humanPrefab, "models", models);

            enemyCarPrefab = Prefab("EnemyCar", false, typeof(Rigidbody), typeof(BoxCollider)).AddComponent<EnemyCar>();
            Obj("Model", enemyCarPrefab.gameObject);
        }

        static T SpawnPoint<T>(GameObject parent, string name, float x, float z, string field, object value) where T : MonoBehaviour
        {
            // The point sits on the ground at y 0, gets T added and has the one named field set.
            T point = At(Obj(name, parent), x, 0, z).AddComponent<T>();
            Set(point, field, value);
            return point;
        }

        static void BuildPlayers()
        {
            string[] bikes = { "BasicBike", "Scooter", "Drone", "Racer", "Cruiser", "LightBike", "Trike", "Chopper", "SportBike" };
            playerPrefabs = new Player[bikes.Length];
            for (int i = 0; i < bikes.Length; i++)
            {
                // Index 1 becomes a DioPlayer, index 2 a DronePlayer and every other index a plain
                // Player; only index 6, Trike, spins its wheels reversed.
                System.Type type = i == 1 ? typeof(DioPlayer) : i == 2 ? typeof(DronePlayer) : typeof(Player);
                playerPrefabs[i] = Bike(bikes[i], type, i == 6);
            }

            string[] riders = { "Rider", "Student", "OfficeWorker", "Grandpa", "Idol", "Wrestler", "Chef", "Ninja", "Robot" };
            humanPrefabs = new PlayerHuman[riders.Length];
            for (int i = 0; i < riders.Length; i++)
            {
                humanPrefabs[i] = Prefab(riders[i], false).AddComponent<PlayerHuman>();
                // Each rider prefab has a PlayerHuman and one Model child raised 1 unit.
                At(Obj("Model", humanPrefabs[i].gameObject), 0, 1, 0);
            }

            minimapCameraPrefab = Prefab("MinimapCamera", false, typeof(Camera)).AddComponent<MinimapCamera>();
        }

        // The bike's root is its body: tagged PlayerBody, with the Rigidbody that drives it, so the
        // rider, the minimap and DebugPanel's moves all follow the same transform.
        static Player Bike(string name, System.Type type, bool reverseWheels)
        {
            GameObject go = Prefab(name, false, typeof(Rigidbody), typeof(BoxCollider));
            go.tag = "PlayerBody";
            GameObject model = Obj("Model", go);
            // The wheels sit 0.7 ahead and 0.7 behind at height 0.3 under the Model child, and the
            // smoke particle sits 0.9 behind at 0.1.
            GameObject front = At(Obj("FrontWheel", model), 0, 0.3f, 0.7f);
            GameObject rear = At(Obj("RearWheel", model), 0, 0.3f, -0.7f);
            GameObject smoke = At(Obj("RearSmoke", go, typeof(ParticleSystem)), 0, 0.1f, -0.9f);
            // The cast throws unless type is Player or derives from it.
            Player player = (Player)go.AddComponent(type);
            Set(player, "frondWheelModel", front);
            Set(player, "rearWheelModel", rear);
            Set(player, "IsWheelSpinReverse", reverseWheels);
            Set(player, "body", go.GetComponent<Rigidbody>());
            Set(player, "rearWheelSmoke", smoke.GetComponent<ParticleSystem>());
            if (player is DronePlayer)
            {
                // A drone also gets front and rear fans and a fan guard in its bike model, plus a
                // separate DroneModel child with left and right fans and its own guard, which
                // points back at this player.
                Set(player, "fanModels", new[] { Obj("FanFront", model), Obj("FanRear", model) });
                Set(player, "rearFanGuard", Obj("RearFanGuard", model));
                GameObject droneModel = Obj("DroneModel", go);
                DroneModel drone = droneModel.AddComponent<DroneModel>();
                Set(drone, "fanModels", new[] { Obj("FanLeft", droneModel), Obj("FanRight", droneModel) });
                Set(drone, "rearFanGuard", Obj("FanGuard", droneModel));
                Set(drone, "playerBike", player);
            }
            return player;
        }

        static void BuildGatya(GameObject root)
        {
            // Active at load: its Start hides it and links it to the result panel's GatyaSubPanel.
            GameObject go = At(Obj("GatyaDirection", root), 0, 0, -Far);
            GatyaDirection director = go.AddComponent<GatyaDirection>();
            GameObject boxAnim = Obj("BoxAnim", go, typeof(Animator));
            Set(boxAnim.AddComponent<GatyaEventTrigger>(), "director", director);
            GameObject box = Obj("Box", boxAnim);
            Set(director, "box", box);
            Set(director, "normalBox", Obj("NormalBox", box));
            Set(director, "goldBox", Obj("GoldBox", box));
            Set(director, "anim", boxAnim.GetComponent<Animator>());
            // The explosion point is 5 ahead of the director and 1 up, and the chair and bike
            // spawn points are 5 ahead at ground level.
            Set(director, "explosionPos", At(Obj("ExplosionPos", go), 0, 1, 5).transform);
            Set(director, "chair", Obj("Chair", go, typeof(Rigidbody)).GetComponent<Rigidbody>());
            Set(director, "chairSpawnPos", At(Obj("ChairSpawnPos", go), 0, 0, 5).transform);
            Set(director, "bikeSpawnPos", At(Obj("BikeSpawnPos", go), 0, 0, 5).transform);

            Set(director, "bombPrefab", Prefab("Bomb", false, typeof(ParticleSystem), typeof(ParticleSystemEffect)));
            Set(director, "bombedBoxPrefab", Pieces("BombedBox", 4));
            Set(director, "bombedGoldBoxPrefab", Pieces("BombedGoldBox", 4));
            GameObject freeGift = Pieces("FreeGift", 5);
            freeGift.AddComponent<FreeGiftItem>();
            Set(director, "freeGiftPrefab", freeGift);
        }

        static GameObject Pieces(string name, int count)
        {
            GameObject go = Prefab(name, false);
            // Each piece has its own Rigidbody, and pieces lie 0.2 apart along x: count 4 gives x
            // 0, 0.2, 0.4 and 0.6.
            for (int i = 0; i < count; i++) At(Obj("Piece" + i, go, typeof(Rigidbody)), i * 0.2f, 0, 0);
            return go;
        }

        static void BuildManagers(GameObject parent)
        {
            Manager<SaveMgr>(parent);
            // panels is null unless BuildCanvas has already run.
            Set(Manager<GUIManagerEx>(parent), "panels", panels);
            Manager<InputMgr>(parent);
            Set(Manager<AudioMixerMgr>(parent), "mixer", new AudioMixer { name = "MainMixer" });
            BuildSoundEffectMgr(parent);
            BuildSoundEffect3DMgr(parent);
            GameObject hitEffect = Prefab("HitEffect", false);
            // The hit effect lasts 1 second; EffectMgr receives it through
            // GetComponent<EffectBase>, which finds it only if HitEffect derives from EffectBase.
            Set(hitEffect.AddComponent<HitEffect>(), "lifeTime", 1f);
            Set(Manager<EffectMgr>(parent), "prefab", hitEffect.GetComponent<EffectBase>());
            Set(Manager<LocalizeMgr>(parent), "localizeCSV", Csv("Localize.csv"));
            PlayerParamMgr paramMgr = Manager<PlayerParamMgr>(parent);
            Set(paramMgr, "playerParamCSV", Csv("PlayerParam.csv"));
            Set(paramMgr, "humanParamCSV", Csv("HumanParam.csv"));
            PlayerMgr playerMgr = Manager<PlayerMgr>(parent);
            // PlayerMgr receives the nine bike and nine rider prefabs, the start point and the
            // minimap camera prefab built earlier.
            Set(playerMgr, "playerPrefabs", playerPrefabs);
            Set(playerMgr, "humanPrefabs", humanPrefabs);
            Set(playerMgr, "startPoint", startPoint);
            Set(playerMgr, "minimapCameraPrefab", minimapCameraPrefab);
            Manager<ScoreMgr>(parent);
            Set(Manager<AchieveMgr>(parent), "achieveDataCSV", Csv("AchieveData.csv"));
            Set(Manager<GarekiMgr>(parent), "garekiList", garekiList);
            StageMgr stageMgr = Manager<StageMgr>(parent);
            Set(stageMgr, "humanPrefab", humanPrefab);
            Set(stageMgr, "enemyCarPrefab", enemyCarPrefab);
            Manager<RewardMgr>(parent);
            Manager<AdMgr>(parent);
            Manager<EveryPlayMgr>(parent);
            Manager<SettingFromWebMgr>(parent);
            Manager<ScreenShotMgr>(parent);
            Manager<SNSMgr>(parent);
            Manager<UtilityMgr>(parent);
            Manager<VersionMgr>(parent);
            Manager<PurchaseMgr>(parent);
            Manager<UnityAnalyticsMgr>(parent);
            // Last, so every other manager has started (and loaded its save) before the title opens.
            Manager<GameMgr>(parent);
        }

        static T Manager<T>(GameObject parent) where T : Component
        {
            // Each manager gets its own child object named after its type, such as ScoreMgr.
            return Obj(typeof(T).Name, parent).AddComponent<T>();
        }

        static void BuildSoundEffectMgr(GameObject parent)
        {
            // Built by hand rather than through Manager, because the manager needs an AudioSource
            // on its own object and a separate child source for love-point gains; the object name
            // matches what Manager would give.
            GameObject go = Obj("SoundEffectMgr", parent, typeof(AudioSource));
            AudioSource gain = Obj("LovePointGain", go).AddComponent<AudioSource>();
            gain.clip = Clip("lovepoint_gain", 1f);
            SoundEffectMgr mgr = go.AddComponent<SoundEffectMgr>();
            Set(mgr, "mainAudio", go.GetComponent<AudioSource>());
            Set(mgr, "lovePointGainAudio", gain);
            mgr.SoundClips = new List<SoundEffectClip>();
            foreach (SEType type in System.Enum.GetValues(typeof(SEType)))
            {
                // The button click is the least important; the result's big moments the most.
                float priority = type == SEType.Button ? 1f : type == SEType.RESULT_BOMB_BIG || type == SEType.RESULT_CLAP ? 3f : 2f;
                // Each SEType value gets one entry, loaded by its lowercased name: RESULT_CLAP
                // loads se_result_clap.
                mgr.SoundClips.Add(new SoundEffectClip { type = type, audioClip = Clip("se_" + type.ToString().ToLowerInvariant(), 0.5f), priority = priority });
            }
        }

        static void BuildSoundEffect3DMgr(GameObject parent)
        {
            GameObject prefab = Prefab("Sound3DObject", false, typeof(AudioSource));
            prefab.AddComponent<Sound3DObject>();
            SoundEffect3DMgr mgr = Manager<SoundEffect3DMgr>(parent);
            // SoundEffect3DMgr gets the prefab's Sound3DObject component as its prefab.
            Set(mgr, "prefab", prefab.GetComponent<Sound3DObject>());
            mgr.SoundClips = new List<SoundEffect3DClip>();
            foreach (Sound3DType type in System.Enum.GetValues(typeof(Sound3DType)))
            {
                // Each Sound3DType loads se3d_ plus its lowercased name, at full volume with a
                // pitch range from 0.9 to 1.1.
                mgr.SoundClips.Add(new SoundEffect3DClip { type = type, audioClip = Clip("se3d_" + type.ToString().ToLowerInvariant(), 0.3f), volume = 1f, randomPitchMin = 0.9f, randomPitchMax = 1.1f });
            }
        }
    }
}
