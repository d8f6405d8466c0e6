/*
 * Boots to the start menu and checks its mode, buttons, current map, item table and story system,
 * then checks that clicking Exit sets the engine's quit request.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheGameBootsToItsMenu()
    {
        BootToMenu();

        Assert.Equal(GameMode.StartMenu, GM.GameMode);
        Assert.True(Find<Button>("Canvas/Exit").interactable);
        Assert.False(Find<Button>("Canvas/Continue").interactable);
        Assert.Equal(Map.安永镇, Data.CurrentMap);
        Assert.NotEmpty(DataBaseAccess.AllItems);
        Assert.NotNull(StoryFlowSystem.Instance);
        AssertNoExceptions();
    }

    [Fact]
    public void ExitQuitsTheGame()
    {
        BootToMenu();
        Click("Canvas/Exit");
        Assert.True(Engine.QuitRequested);
    }
}
