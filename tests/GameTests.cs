using UnityEngine;
using Xunit;

public class GameTests
{
    public GameTests()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Scene.Build();
        Host.Load();
        Host.Frame();
    }

    [Fact]
    public void CopThatHitsTheCarEndsTheRunAndTheMenuComesBack()
    {
        Scene.Command("play");
        Scene.Command("wait 1");
        GameObject cop = GameManager.instance.enemyList[0];
        cop.transform.position = GameObject.FindWithTag("Player").transform.position;
        Scene.Command("wait 0.1");
        Assert.True(GameObject.FindWithTag("Player") == null);
        Assert.True(GameManager.instance.gameEnded);
        Scene.Command("wait 1");
        Assert.StartsWith("menu: high score 0, score 0", Scene.Status());
    }
}
