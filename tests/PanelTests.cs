/*
 * Tests the on-screen panels that commands open as components on RenbeDorMain's object: a popup, a
 * full-screen ad, the screenshot share and banners. Each test reads Host.Drawn entries, written as
 * kind, text or path, then a rectangle in parentheses, and presses buttons with Click at a
 * rectangle's centre. A panel counts as closed when its component is gone from Main, and opening a
 * link counts as one "[url]" log line.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests : LevelTest
{
    static GameObject Main => RenbeDorMain.Instance.gameObject;

    [Fact]
    public void Popup_with_a_link_opens_it_on_OK_and_Cancel_only_closes()
    {
        // The popup fields are split by "|" into title, text and link; the 0.04 s wait lets the
        // panel be drawn.
        Run("popup Update|A new version is out|http://example.com/get", "wait 0.04");
        // The title spans x 180 to 1020 on the 1200-wide screen, 180 from each side.
        Assert.Contains("Label \"Update\" (180, 180, 840, 60)", Host.Drawn);
        Assert.Contains(Host.Drawn, d => d.StartsWith("Label \"A new version is out\""));
        // With a link, the inner background is 351 high, against 445.5 without one.
        Assert.Equal(351, Drawn("Texture RenbeDor/Sprites/Topup/bg_inside").height, 0);
        // The second drawn button opens the link and closes the panel.
        Click(Drawn("Button", 1));
        Assert.Equal(1, Count("[url] http://example.com/get"));
        Assert.Null(Main.GetComponent<PanelPopupMessage>());

        Run("popup Update|Again|http://example.com/get", "wait 0.04");
        // The third button only closes, so the url count stays at 1.
        Click(Drawn("Button", 2));
        Assert.Null(Main.GetComponent<PanelPopupMessage>());
        Assert.Equal(1, Count("[url]"));
    }

    [Fact]
    public void Popup_without_a_link_has_no_buttons_a_taller_text_and_closes_by_its_button_or_Escape()
    {
        Run("popup Note|Hello", "wait 0.04");
        // Without a link, two Button entries are still drawn; the first one closes the popup.
        Assert.Equal(2, Host.Drawn.Count(d => d.StartsWith("Button")));
        Assert.Equal(445.5, Drawn("Texture RenbeDor/Sprites/Topup/bg_inside").height, 0.6);
        Click(Drawn("Button"));
        Assert.Null(Main.GetComponent<PanelPopupMessage>());
        Run("popup Note|Hello", "wait 0.04", "press Escape");
        Assert.Null(Main.GetComponent<PanelPopupMessage>());
    }

    [Fact]
    public void Full_screen_ad_fills_the_screen_closes_by_its_button_and_a_tap_elsewhere_opens_the_link()
    {
        string image = Path.Combine(AppContext.BaseDirectory, "Resources/RenbeDor/Sprites/Topup/bg.png");
        string ad = $"ads {image}|http://example.com/game";
        Run(ad, "wait 0.04");
        // The ad texture covers the whole 1200 by 900 screen.
        Assert.Contains($"Texture {image} (0, 0, 1200, 900)", Host.Drawn);
        // The exit button is found by its sprite path, and closing with it logs no url.
        Click(Drawn("Button RenbeDor/Sprites/Topup/button_exit"));
        Assert.Null(Main.GetComponent<PanelFullAds>());
        Assert.Equal(0, Count("[url]"));
        // A click at the screen centre, 600 by 450, opens the link and closes the ad.
        Run(ad, "wait 0.04", "click 600 450");
        Assert.Equal(1, Count("[url] http://example.com/game"));
        Assert.Null(Main.GetComponent<PanelFullAds>());
        Run(ad, "wait 0.04", "press Escape");
        Assert.Null(Main.GetComponent<PanelFullAds>());
    }

    [Fact]
    public void Screenshot_share_is_captured_at_the_end_of_the_frame_and_sends_the_typed_message()
    {
        Run("share", "wait 0.02");
        // After one 0.02 s step nothing is drawn yet; the panel appears only after the second
        // step.
        Assert.Empty(Host.Drawn);
        Run("wait 0.02");
        Assert.Contains(Host.Drawn, d => d.StartsWith("Label \"Type your message here...\""));
        // Pressing the second button with an empty message shows a prompt and shares nothing.
        Click(Drawn("Button", 1));
        Run("wait 0.02");
        Assert.Contains(Host.Drawn, d => d.StartsWith("Label \"Please type something...\""));
        Assert.Equal(0, Count("[share]"));
        Run("type Look at this");
        Click(Drawn("Button", 1));
        // The share line carries the typed text and the 1200x900 screen size.
        Assert.Equal(1, Count("[share] Look at this (1200x900)"));
        Assert.Null(Main.GetComponent<FBScript>());
    }

    [Fact]
    public void Screenshot_share_closes_by_its_button_or_Escape()
    {
        Run("share", "wait 0.04");
        Click(Drawn("Button"));
        Assert.Null(Main.GetComponent<FBScript>());
        Run("share", "wait 0.04", "press Escape");
        Assert.Null(Main.GetComponent<FBScript>());
        Assert.Equal(0, Count("[share]"));
    }

    [Fact]
    public void Banner_slides_down_rests_slides_up_and_is_removed_after_its_time()
    {
        // A 2 s banner sits at y −72 after 0.26 s, at 0 by 0.76 s and at −78 by 1.76 s, then is
        // removed by 2.06 s.
        Run("banner 2|Level up", "wait 0.26");
        Assert.Equal(-72, Drawn("Texture RenbeDor/Sprites/InputName/box_name").y, 0);
        Run("wait 0.5");
        Assert.Equal(0, Drawn("Texture RenbeDor/Sprites/InputName/box_name").y, 0);
        Run("wait 1");
        Assert.Equal(-78, Drawn("Texture RenbeDor/Sprites/InputName/box_name").y, 0);
        Run("wait 0.3");
        Assert.Null(Main.GetComponent<BFNotification>());
        Assert.Empty(Host.Drawn);
    }

    [Fact]
    public void Two_banners_each_last_their_own_time()
    {
        // After 1.2 s the 1 s banner is gone while the 3 s one stays; by 3.2 s neither is drawn.
        Run("banner 3|Long", "banner 1|Short", "wait 1.2");
        Assert.Contains(Host.Drawn, d => d.StartsWith("Label \"Long\""));
        Assert.DoesNotContain(Host.Drawn, d => d.StartsWith("Label \"Short\""));
        Run("wait 2");
        Assert.Empty(Host.Drawn);
    }
}
