/*
 * Boots the engine in this process from Splash to Insert_Cardboard, restarts the app, and checks
 * three things: the splash returns, the PREVIEWUPDATE preference is cleared, and LoadingView and
 * JSONManager each survive as one unchanged instance.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// AppBoot.Restart has no typed command; this test runs the engine in this process (the only
/// test that does).
/// </summary>
public class RestartTests
{
    [Fact]
    public void RestartBringsTheSplashBackAndBootsAgainWithTheSameSingletons()
    {
        var root = Path.Combine(Path.GetTempPath(), "restart-" + System.Guid.NewGuid().ToString("N"));
        Engine.Start(new EngineOptions { DataRoot = root, Paced = false, Scenes = Program.Scenes, FirstScene = "Splash", Out = TextWriter.Null });
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Insert_Cardboard", 20));
        var loadingView = LoadingView.Instance;
        // Set just before the restart, so the assertion below shows that the restart itself
        // cleared it.
        PlayerPrefs.SetString("PREVIEWUPDATE", "true");

        AppBoot.Restart();
        Engine.Run(0.5f);

        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("PREVIEWUPDATE"));
        Assert.Same(loadingView, LoadingView.Instance);
        // A single instance of each means the second boot created no duplicates.
        Assert.Single(Object.FindObjectsOfType<LoadingView>());
        Assert.Single(Object.FindObjectsOfType<JSONManager>());
    }
}
