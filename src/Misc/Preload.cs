using UnityEngine;
using UnityEngine.SceneManagement;

namespace Misc
{
    /// <summary>
    /// Scene 0: starts Mixpanel, whose A/B test may choose the game scene, then loads that scene.
    /// </summary>
    public class Preload : MonoBehaviour
    {
        public static int currentSceneBuildIndex = 1;

        private void Start()
        {
            MixpanelManager.Instantiate();
            SceneManager.LoadScene(currentSceneBuildIndex);
        }
    }
}
