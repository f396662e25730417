/*
 * Checks two things. First, the main menu's camera components hand the camera to the SceneLoader
 * and FadeScreen canvases and letterbox it to 16:9 when the resolution changes. Second,
 * InitializeAnalyticsBeta's helpers record custom events with their parameters.
 */
using System.Collections.Generic;
using MyAnalytics;
using StandIn;
using UnityEngine;
using Xunit;

public class ScreenAndAnalyticsTests
{
    [Fact]
    public void AResolutionChangeLetterboxesTheCameraAndANewCameraReachesTheCanvases()
    {
        Camera cam = null;
        Game.Play(SceneIndexes.MAIN_MENU, () =>
        {
            var go = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            go.AddComponent<KeepCameraAtAspectRatio>();
            go.AddComponent<CameraForUIAnchors>();
            cam = go.GetComponent<Camera>();
        });
        Host.Step();
        Assert.Same(cam, SceneLoader.Instance.GetComponent<Canvas>().worldCamera);
        Assert.Same(cam, FadeScreen.Instance.GetComponent<Canvas>().worldCamera);
        Assert.Equal(1f, cam.rect.width, 3);

        // At width 1920, 16:9 needs a height of 1080. 1080/1200 = 0.9, which leaves 0.05 above and
        // below.
        Screen.SetResolution(1920, 1200, false);    // taller than 16:9: bars above and below
        Host.Step();
        Assert.Equal(1f, cam.rect.width, 3);
        Assert.Equal(0.9f, cam.rect.height, 3);
        Assert.Equal(0.05f, cam.rect.y, 3);

        // At height 1080, 16:9 needs a width of 1920. 1920/2560 = 0.75, and x = (1 − 0.75)/2 =
        // 0.125.
        Screen.SetResolution(2560, 1080, false);    // wider: bars left and right
        Host.Step();
        Assert.Equal(0.75f, cam.rect.width, 3);
        Assert.Equal(0.125f, cam.rect.x, 3);
        Assert.Equal(1f, cam.rect.height, 3);
    }

    [Fact]
    public void AnalyticsReportsCustomEvents()
    {
        Game.Launch();
        InitializeAnalyticsBeta.ReportCustomEvent("slide", new Dictionary<string, object> { { "slideNum", 2 } });
        InitializeAnalyticsBeta.ReportCustomTestEvent();
        Assert.Equal(2, Assert.Single(Game.Events("slide")).parameters["slideNum"]);
        Assert.Equal("Test9. Control", Assert.Single(Game.Events("TestEvent")).parameters["customInfo"]);
    }
}
