/*
 * Spawns NumberOfNPC yellow "@" labels at the origin in Start, built as TextMeshPro objects when
 * SpawnType is 0 and as legacy TextMesh objects otherwise.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }


        // Use this for initialization
        void Start()
        {

            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Any nonzero SpawnType, not just 1, takes the TextMesh branch.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    // Every object gets the same position, so they overlap exactly.
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro txt = go.AddComponent<TextMeshPro>();
                    txt.alignment = TextAlignmentOptions.Center;
                    txt.fontSize = 96;
                    txt.text = "@";
                    txt.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh txt = go.AddComponent<TextMesh>();
                    // TextMesh needs TheFont assigned; its renderer is given the font's material
                    // so the glyphs draw from that font's atlas.
                    txt.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    txt.font = TheFont;
                    txt.anchor = TextAnchor.MiddleCenter;
                    txt.fontSize = 96;
                    txt.color = new Color32(255, 255, 0, 255);
                    txt.text = "@";
                }
            }
        }
    }
}
