/*
 * Spawns NumberOfNPC yellow "@" labels at the world origin when play starts, so that many
 * overlapping labels can be compared between two text renderers. SpawnType 0 builds each label
 * with TextMeshPro, and any other value builds it with the legacy TextMesh using TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int           SpawnType= 0;
        public int           NumberOfNPC = 12;
        public Font          TheFont;
        

        void Awake()
        {

        }


        // Start is called before the first frame update
        void Start()
        {
            // If NumberOfNPC is 0 or negative, nothing is spawned.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // SpawnType never changes inside the loop, so every label in one run uses the same
                // renderer.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0,0,0);
                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go2 = new GameObject();
                    go2.transform.position = new Vector3(0,0,0);
                    TextMesh text2 = go2.AddComponent<TextMesh>();
                    // TheFont must be assigned whenever SpawnType is not 0. Its material is set on
                    // the renderer along with the font itself.
                    text2.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text2.font = TheFont;
                    text2.anchor = TextAnchor.MiddleCenter;
                    text2.fontSize = 96;
                    text2.color = new Color32(255, 255, 0, 255);
                    text2.text = "@";
                }
            }
        }
    }
}
