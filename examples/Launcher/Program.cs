// The start: loads the launcher scene and plays frames until the next scene is active and the
// fade is over, printing the log and the white fade as it goes.
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        LauncherScene.RegisterScenes();
        Host.LoadScene((int)SceneIndexes.LAUNCHER);
        Image white = FadeScreen.Instance.transform.GetChild(0).GetComponent<Image>();

        for (int frame = 0; frame < 600; frame++)
        {
            Host.Step();
            Scene scene = SceneManager.GetActiveScene();
            if (frame % 6 == 0) Debug.Log($"{Time.time:F2} s  scene {scene.name} ({scene.buildIndex})  white fade alpha {white.color.a:F2}");
            if (scene.buildIndex != (int)SceneIndexes.LAUNCHER && !FadeScreen.Instance.fading)
            {
                Debug.Log($"{Time.time:F2} s  arrived at scene {scene.name} ({scene.buildIndex})");
                return 0;
            }
        }
        return 1;
    }
}
