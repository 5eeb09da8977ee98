/*
 * Starts the game with saved volume 4 and brightness 8 on a 1000 × 500 screen and checks what
 * startup applies: a 600-wide layout (0.6 of the camera width), title font 50, Sam unlocked but
 * not Josh, volume 0.4, brightness 1.3, and the GameInitializer component removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void StartUpSetsLayoutUnlocksSamAppliesSavedOptionsAndRemovesTheInitializer()
    {
        PlayerPrefs.SetInt("volume", 4);
        PlayerPrefs.SetInt("brightness", 8);
        Host.SetScreen(1000, 500);

        StartGame();

        Assert.Equal(50, GUIState.TitleFontSize);
        Assert.Equal(600f, GUIState.ScreenWidth);
        Assert.True(GameState.IsCharacterUnlocked(CharacterName.Sam));
        Assert.False(GameState.IsCharacterUnlocked(CharacterName.Josh));
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Assert.Equal(1.3f, Camera.main.GetComponent<RenderImage>().brightnessAmount, 3);
        Assert.Equal(0.6f, Camera.main.rect.width, 3);
        Assert.Null(GameObject.Find("GameInitializer").GetComponent<GameInitializer>());
        Assert.Empty(Host.Errors);
    }
}
