using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PathologicalGames;

namespace EvriDor.Managers
{
    /// <summary>
    /// Builds the level floor by floor from the level data, out of the pools "Floors", "Grounds",
    /// "GroundObjs" and "Particles". Infinite mode adds a module of floors below as the ball nears
    /// the bottom.
    /// </summary>
    public class TerrainManager : WSingleton<TerrainManager>
    {
        private const float floorSpacing = 12f;
        /// <summary> A new infinite module is added when this many built floors are left. </summary>
        private const int infiniteFloorsAhead = 5;

        /// <summary> Floors broken; FloorCtrl adds to it. </summary>
        public int InfiniteFloorCount { get; set; }

        private GlobalManager glbMgr;
        private SpawnPool floors;
        private SpawnPool grounds;
        private SpawnPool groundObjs;
        private SpawnPool particles;
        private int builtFloorCount;
        private int moduleLevelID;

        private TerrainManager()
        {
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            glbMgr = GlobalManager.Instance;
            floors = PoolManager.Pools.Create("Floors");
            grounds = PoolManager.Pools.Create("Grounds");
            groundObjs = PoolManager.Pools.Create("GroundObjs");
            particles = PoolManager.Pools.Create("Particles");
        }

        void Update()
        {
            if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite &&
                glbMgr.gameCtrl.CurGameState == GameController.GameState.Playing &&
                InfiniteFloorCount >= builtFloorCount - infiniteFloorsAhead)
            {
                AddInfiniteModule();
            }
        }

        /// <summary>
        /// Clears the old level and builds the one for the current mode: the level of the current
        /// level ID, the story level, or the first infinite module. Level and story levels end with
        /// the finish floor.
        /// </summary>
        public void BuildLevel()
        {
            DestroyLevelObjects();
            DataManager dataMgr = glbMgr.dataMgr;
            if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
            {
                moduleLevelID = 0;
                AddInfiniteModule();
                dataMgr.CurrentBgFiles = dataMgr.GetLevel(moduleLevelID).BgFileName;
                return;
            }

            Level level = glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story
                ? dataMgr.GetStoryLevel() : dataMgr.GetLevel(dataMgr.CurrentLevelID);
            dataMgr.CurrentFloorAmount = level.FloorAmount;
            dataMgr.CurrentBgFiles = level.BgFileName;
            dataMgr.CurrentDebrisMat = glbMgr.resMgr.GetMaterial("Debris/" + level.BgFileName);
            int floorCount = Split(level.GroundType, ';').Length;
            for (int i = 0; i < floorCount; i++)
            {
                BuildFloor(level, i);
            }
            Transform finish = glbMgr.resMgr.CreateGameObject("Floor_Finish").transform;
            floors.Spawn(finish, FloorPosition(builtFloorCount++), Quaternion.identity, glbMgr.resMgr.levelItemsGO.transform);
        }

        /// <summary>
        /// The first module's level ID is drawn from [baseLevelIdRangeMin, baseLevelIdRangeMax], each
        /// next one adds a draw from [intervalNumRangeMin, intervalNumRangeMax), capped at the highest
        /// level. A module has a draw from [sessionFloorAmountRangeMin, sessionFloorAmountRangeMax)
        /// floors of that level's layout, repeated when the level has fewer.
        /// </summary>
        private void AddInfiniteModule()
        {
            DataSetter setter = DataSetter.Instance;
            DataManager dataMgr = glbMgr.dataMgr;
            if (moduleLevelID == 0)
            {
                moduleLevelID = Random.Range(setter.baseLevelIdRangeMin, setter.baseLevelIdRangeMax + 1);
            }
            else
            {
                moduleLevelID += Random.Range(setter.intervalNumRangeMin, setter.intervalNumRangeMax);
            }
            moduleLevelID = System.Math.Min(moduleLevelID, dataMgr.GetLevel(int.MaxValue).LevelID);

            Level level = dataMgr.GetLevel(moduleLevelID);
            dataMgr.CurrentDebrisMat = glbMgr.resMgr.GetMaterial("Debris/" + level.BgFileName);
            int layoutCount = Split(level.GroundType, ';').Length;
            int floorAmount = Random.Range(setter.sessionFloorAmountRangeMin, setter.sessionFloorAmountRangeMax);
            for (int i = 0; i < floorAmount; i++)
            {
                BuildFloor(level, i % layoutCount);
            }
        }

        private Vector3 FloorPosition(int index)
        {
            return new Vector3(0f, -index * floorSpacing, 0f);
        }

        /// <summary>
        /// Builds floor number floorIndex of the level's layout below the floors already built.
        /// The level strings, floors separated by ';' and indexed from 0:
        /// GroundType "90,90,90;60,120": the arcs of a floor's ground pieces, laid round the ring
        /// from 0 degrees; the rest of the ring is the gap.
        /// GroundRotation "0;45": the yaw of each floor.
        /// PropPlacement and ObstaclePlacement "floor,piece,slot,id;...": the prop or obstacle id in
        /// that slot of that ground piece.
        /// EventID "floor,piece,id;...": the GlobalManager.EventType id fired by that piece.
        /// FogPlacement "floor,type;...": a fog of that type at the floor.
        /// </summary>
        private void BuildFloor(Level level, int floorIndex)
        {
            ResourcesManager resMgr = glbMgr.resMgr;
            float yaw = float.Parse(Split(level.GroundRotation, ';')[floorIndex]);
            Transform floor = floors.Spawn(resMgr.CreateGameObject("Floor").transform, FloorPosition(builtFloorCount++),
                Quaternion.Euler(0f, yaw, 0f), resMgr.levelItemsGO.transform);
            floor.name = "Floor_" + floorIndex;

            List<Ground> pieces = new List<Ground>();
            float angle = 0f;
            foreach (string arc in Split(Split(level.GroundType, ';')[floorIndex], ','))
            {
                Transform ground = grounds.Spawn(resMgr.CreateGameObject("ground_" + arc).transform, floor.position,
                    floor.rotation * Quaternion.Euler(0f, angle, 0f), floor);
                ground.name = "ground_" + arc;
                angle += float.Parse(arc);
                Ground groundScript = ground.GetComponent<Ground>();
                groundScript.groundCollider.GetComponent<ChildCollider>().GetFloorScript();
                pieces.Add(groundScript);
            }

            foreach (string[] entry in Entries(level.PropPlacement, floorIndex))
            {
                SpawnGroundObj(pieces, entry, glbMgr.dataMgr.Props.Find(p => p.PropID == int.Parse(entry[3])).FileName);
            }
            foreach (string[] entry in Entries(level.ObstaclePlacement, floorIndex))
            {
                SpawnGroundObj(pieces, entry, glbMgr.dataMgr.Obstacles.Find(o => o.ObstacleID == int.Parse(entry[3])).FileName);
            }
            foreach (string[] entry in Entries(level.EventID, floorIndex))
            {
                pieces[int.Parse(entry[1])].SetEventID(entry[2]);
                if (int.Parse(entry[2]) == (int)GlobalManager.EventType.CombineBalls)
                {
                    glbMgr.dataMgr.CurrentFloorOfGirl = floorIndex;
                }
            }
            foreach (string[] entry in Entries(level.FogPlacement, floorIndex))
            {
                particles.Spawn(resMgr.CreateGameObject("Fog_" + entry[1]).transform, floor.position, Quaternion.identity,
                    resMgr.levelItemsGO.transform);
            }
        }

        private void SpawnGroundObj(List<Ground> pieces, string[] entry, string fileName)
        {
            Transform slot = GetGroundSlotList(pieces[int.Parse(entry[1])].transform)[int.Parse(entry[2])];
            groundObjs.Spawn(glbMgr.resMgr.CreateGameObject(fileName).transform, slot.position, slot.rotation, slot);
        }

        private static string[] Split(string value, char separator)
        {
            return (value ?? string.Empty).Split(new[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        private static IEnumerable<string[]> Entries(string placement, int floorIndex)
        {
            return Split(placement, ';').Select(e => e.Split(',')).Where(e => int.Parse(e[0]) == floorIndex);
        }

        /// <summary> The slot children of a ground piece, where its props and obstacles stand. </summary>
        public List<Transform> GetGroundSlotList(Transform ground)
        {
            List<Transform> slots = new List<Transform>();
            for (int i = 0; i < ground.childCount; i++)
            {
                if (ground.GetChild(i).name.StartsWith("slot"))
                {
                    slots.Add(ground.GetChild(i));
                }
            }
            return slots;
        }

        /// <summary> Returns everything of the level to its pool. </summary>
        public void DestroyLevelObjects()
        {
            groundObjs.DespawnAll();
            grounds.DespawnAll();
            floors.DespawnAll();
            particles.DespawnAll();
            InfiniteFloorCount = 0;
            builtFloorCount = 0;
        }
    }
}
