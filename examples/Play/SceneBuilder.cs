using System;
using System.IO;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// Builds in code the roots that the game's scene file would hold and the scripts look up
    /// (DESIGN.md, "The scene"); GameMgr comes last, and its Start sets the game going.
    /// </summary>
    static class SceneBuilder
    {
        const float SpawnRadius = 24;

        public static void Build()
        {
            var uiCamera = new GameObject("UICamera").AddComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = 960;

            // UIMgr takes every direct child of the canvas as a layer, matched to panels by name.
            var canvas = new GameObject("UICanvas").transform;
            foreach (var layer in Enum.GetNames(typeof(UILayerType)))
            {
                new GameObject(layer).transform.SetParent(canvas);
            }

            BuildMainCamera();

            // The SpawnPool registers in PoolManager.Pools under its object's name.
            var pool = new GameObject("GamePSPool");
            pool.AddComponent<SpawnPool>();
            pool.AddComponent<GamePSPool>();

            // Loaded by name, so their serialized references get blank children as a wired prefab
            // would hold; DirectionInput needs CameraFollow awake first.
            Place("DirectionInput", canvas.Find("Fixed"));
            Place("TipsTool", canvas.Find("Tip"));
            Place("AddCoinEffect", canvas.Find("Tip"));
            Place("ShowTipsBar", canvas.Find("Tip"));
            Place("FPSCheck", null);

            var points = new GameObject("InitialPointMgr");
            for (int i = 0; i < 8; i++)
            {
                var point = new GameObject("Point" + i).transform;
                point.SetParent(points.transform);
                point.position = OnCircle(SpawnRadius, i * 45);
            }
            points.AddComponent<InitialPointMgr>();

            BuildArena();
            new GameObject("PlanetObjMgr").AddComponent<PlanetObjMgr>();
            new GameObject("GameMgr").AddComponent<GameMgr>();
        }

        static void BuildMainCamera()
        {
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            var camera = go.AddComponent<Camera>();
            camera.fieldOfView = 60;
            var follow = go.AddComponent<CameraFollow>();
            follow.gamePlayParam = Param(new Vector3(0, 14, -6.6f), new Vector3(65, 0, 0), 60, 4);
            follow.mainPanelParam = Param(new Vector3(0, 5, -11), new Vector3(16, 0, 0), 45, 5);
            follow.effectParam = Param(new Vector3(0, 8, -12), new Vector3(28, 0, 0), 50, 5);
            follow.selectParam = Param(new Vector3(0, 4, -9), new Vector3(12, 0, 0), 45, 5);
            follow.gameEndEffectParam = Param(new Vector3(0, 6, -10), new Vector3(20, 0, 0), 50, 2);
            follow.curCameraParam = new CameraParam();
            follow.selfCamera = camera;
        }

        static CameraParam Param(Vector3 distance, Vector3 angle, int fieldOfView, float speed)
        {
            return new CameraParam
            {
                distance = distance, angle = angle, fieldOfView = fieldOfView,
                followSpeed = speed, angleFolowSpeed = speed,
            };
        }

        /// <summary>
        /// Rings of obstacles of every Scene/ kind (each counts as a sphere of about 3) inside and
        /// outside the spawn circle, every ninth an item box; one tank and one helicopter whose
        /// paths cross the rings.
        /// </summary>
        static void BuildArena()
        {
            var arena = new GameObject("Arena").transform;
            string[] special = { "PropItemBox", "Tank", "Helicopter" };
            var kinds = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Scene"), "*.prefab")
                .Select(Path.GetFileNameWithoutExtension).Except(special).OrderBy(k => k, StringComparer.Ordinal).ToArray();
            int n = 0;
            foreach (var radius in new[] { 10f, 17f, 31f, 38f, 45f, 52f, 59f })
            {
                int count = Mathf.RoundToInt(2 * Mathf.PI * radius / 8);
                for (int i = 0; i < count; i++, n++)
                {
                    var kind = n % 9 == 4 ? "PropItemBox" : kinds[n % kinds.Length];
                    Place("Scene/" + kind, arena, OnCircle(radius, 360f * i / count));
                }
            }
            Place("Scene/Tank", arena, new Vector3(0, 0, -66));
            Place("Scene/Helicopter", arena, new Vector3(66, 8, 0));
        }

        static Vector3 OnCircle(float radius, float degrees)
        {
            float a = degrees * Mathf.Deg2Rad;
            return new Vector3(Mathf.Sin(a) * radius, 0, Mathf.Cos(a) * radius);
        }

        static GameObject Place(string path, Transform parent, Vector3 position = default)
        {
            var go = Object.Instantiate(Resources.Load<GameObject>(path));
            go.name = path.Substring(path.LastIndexOf('/') + 1);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            go.transform.position = position;
            return go;
        }
    }
}
