using UnityEngine;

namespace Game2258
{
    /// <summary>
    /// Has no behaviour; the constructor, Start and Update are all empty.
    /// </summary>
    public class GamePanel : MonoBehaviour
    {
        public GamePanel()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
