using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state for the whole process: tests run one at a time, each on a reset world
// and an empty data folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected readonly string m_sDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected World()
    {
        EngineHost.Reset("LogoScene");
        EngineHost.PersistentDataPath = m_sDataPath;
        INI.m_bDubugMode = false;
        INI.m_bBGMPlay = INI.m_bSFXPlay = true;
        MainSystem._curLanguage = 0;
        MainSystem.m_iSelectSceneID = 0;
        MainSystem._isBattle = MainSystem._isPause = MainSystem._isStory = MainSystem._stageClear = false;
    }

    /// <summary>Boots the game as the logo scene does and runs frames until the title scene is loaded.</summary>
    protected void Boot()
    {
        new GameObject().AddComponent<Scene_Logo>();
        Assert.True(EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == INI._sTitleScene, 300));
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(m_sDataPath)) Directory.Delete(m_sDataPath, true);
    }
}
