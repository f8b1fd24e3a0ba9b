// Stand-ins for Unity packages and outside assets the game uses: Cinemachine (virtual cameras,
// noise, confiner, target group, brain), Timeline's PlayableDirector, the Analytics service (logs
// each event), Tiled2Unity's TiledMap, the post-processing package's GraphicsUtils, and the empty
// Tilemaps / LowLevel namespaces that scripts import.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };
        /// <summary>The pipeline stages are components on the camera object or its children, active or not.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            foreach (var t in transform.SelfAndDescendants())
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    public class CinemachineConfiner : MonoBehaviour
    {
        public Collider2D m_BoundingShape2D;
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [System.Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }
        public Target[] m_Targets = new Target[0];
    }

    public class CinemachineBrain : MonoBehaviour { }
}

namespace UnityEngine.Playables
{
    /// <summary>A timeline player: time advances with the frames while playing, at the graph's speed, and holds at the end.</summary>
    public class PlayableDirector : Behaviour, ITicking
    {
        public double time;
        /// <summary>Host side: the length of the timeline asset.</summary>
        public double duration;
        internal double speed = 1;
        bool playing;
        public PlayableGraph playableGraph => new PlayableGraph { director = this };

        public void Play() { speed = 1; playing = true; }
        public void Pause() => playing = false;
        public void Resume() => playing = true;

        void ITicking.Tick(float dt)
        {
            if (!playing || !enabled) return;
            time = System.Math.Min(duration, time + dt * speed);
        }
    }

    public struct PlayableGraph
    {
        internal PlayableDirector director;
        public Playable GetRootPlayable(int index) => new Playable { director = director };
    }

    public struct Playable
    {
        internal PlayableDirector director;
        public void SetSpeed(double value) { if (director != null) director.speed = value; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>The analytics service is not reached: each event is logged.</summary>
    public static class AnalyticsEvent
    {
        static AnalyticsResult Send(string what) { Debug.Log("Analytics: " + what); return AnalyticsResult.Ok; }
        public static AnalyticsResult GameStart() => Send("game start");
        public static AnalyticsResult LevelStart(int levelIndex) => Send("level start " + levelIndex);
        public static AnalyticsResult LevelUp(int newLevelIndex) => Send("level up " + newLevelIndex);
        public static AnalyticsResult GameOver(string levelName = null, IDictionary<string, object> eventData = null) => Send("game over");
        public static AnalyticsResult AdOffer(bool rewarded) => Send("ad offer, rewarded " + rewarded);
    }
}

namespace Tiled2Unity
{
    public class TiledMap : MonoBehaviour
    {
        public int NumTilesWide;
        public int NumTilesHigh;
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.DestroyImmediate(obj);
    }
}

namespace UnityEngine.Tilemaps
{
    /// <summary>Only here so that "using UnityEngine.Tilemaps" resolves; nothing uses it.</summary>
    public class Tilemap : Component { }
}

namespace UnityEngine.LowLevel
{
    /// <summary>Only here so that "using UnityEngine.LowLevel" resolves; nothing uses it.</summary>
    public static class PlayerLoop { }
}
