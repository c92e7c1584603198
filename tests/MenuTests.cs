/*
 * Drives the main menu by name: the fade-in, the About and Controls panels taking the main panel's
 * place, Quit, and Play fading out before the Game scene loads. Shown is true only while some
 * Transform with that name exists, so a hidden panel is one that is not found.
 */
using Xunit;
using static Session;

public class MenuTests
{
    [Fact]
    public void Start_shows_the_menu_and_fades_it_in() => Play(s =>
    {
        string shown = s.Do("show");
        Assert.Contains("scene MainMenu", shown);
        Assert.Contains("button Play", shown);
        Assert.Contains("button Quit", shown);
        // The Fader starts nearly opaque and, after 1.1 s, its alpha is 0 to two decimal places.
        Assert.True(Named<UnityEngine.UI.Image>("Fader").color.a > 0.9f);
        s.Do("wait 1.1");
        Assert.Equal(0f, Named<UnityEngine.UI.Image>("Fader").color.a, 2);
    });

    [Fact]
    public void About_opens_alone_and_Back_returns() => Play(s =>
    {
        s.Do("press About");
        Assert.True(Shown("AboutPanel"));
        Assert.False(Shown("MainPanel"));
        s.Do("press Back");
        Assert.True(Shown("MainPanel"));
        Assert.False(Shown("AboutPanel"));
    });

    [Fact]
    public void Controls_open_alone_and_Back_returns() => Play(s =>
    {
        Assert.Contains("text ControlsText", s.Do("press Controls", "show"));
        Assert.False(Shown("MainPanel"));
        s.Do("press Back");
        Assert.True(Shown("MainPanel"));
        Assert.False(Shown("ControlPanel"));
    });

    [Fact]
    public void Quit_says_so_and_ends_the_player() => Play(s =>
    {
        // Quit prints this line and sets Engine.Quitting, rather than changing scene.
        Assert.Contains("Exciting...", s.Do("press Quit"));
        Assert.True(UnityEngine.Engine.Quitting);
    });

    [Fact]
    public void Play_fades_out_then_loads_the_game() => Play(s =>
    {
        // Half a second after Play the scene is still MainMenu, so the load happens between 0.5 s
        // and 1.1 s after the press.
        s.Do("press Play", "wait 0.5");
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        string shown = s.Do("wait 0.6", "show");
        Assert.Contains("scene Game", shown);
        Assert.Contains("text Money: $500", shown);
    });
}
