/*
 * Opens the settings panel over the cat scene. While it is open, the scene's collider and the
 * panel's own open button must be locked. The music and dialogue sliders must set the audio
 * volumes and save them to PlayerPrefs, and the music button must mute and restore. Closing must
 * unlock the scene and log both volumes to analytics.
 */
using System.Linq;
using AlvoDex.Utility;
using Engine;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J14: the settings panel over a scene.</summary>
public class SettingsTests : GameTest
{
    [Fact]
    public void SettingsSetAndSaveTheVolumesAndLockTheSceneWhileOpen()
    {
        AudioManager audio = null;
        SettingScript settings = null;
        BoxCollider2D toy = null;
        Host.Layout("1-Cat", () =>
        {
            audio = AudioHub();
            settings = Settings();
            toy = Sprite("toy", Vector3.zero, collider: true).GetComponent<BoxCollider2D>();
        });
        Host.Step();
        // Includes inactive children, so buttons under a hidden panel are found too.
        Button Find(string name) => settings.GetComponentsInChildren<Button>(true).First(b => b.name == name);

        Host.Click(Find("settingBtn"));
        Assert.True(settings.settingPanel.activeSelf);
        Assert.False(toy.enabled);
        Assert.False(Find("settingBtn").interactable);

        settings.musicSlider.value = 0.4f;
        Assert.Equal(0.4f, audio.MusicAudioSource().volume);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("musicValue"));

        Host.Click(Find("musicBtn"));
        // Muting drops the slider to 0; the second click brings back the 0.4 set before.
        Assert.Equal(0f, settings.musicSlider.value);
        Assert.True(audio.MusicAudioSource().mute);
        Assert.Equal("noMusic", settings.musicBtn.GetComponent<Image>().sprite.name);
        Host.Click(Find("musicBtn"));
        Assert.Equal(0.4f, settings.musicSlider.value);
        Assert.False(audio.MusicAudioSource().mute);
        Assert.Equal(0.4f, audio.MusicAudioSource().volume);

        settings.dialogSlider.value = 0.05f;
        // A value below 0.15 reads back as 0.15, which is also the volume and the saved value.
        Assert.Equal(0.15f, settings.dialogSlider.value);
        Assert.Equal(0.15f, audio.DialogueSource().volume);
        Assert.Equal(0.15f, PlayerPrefs.GetFloat("dialogValue"));

        Host.Click(Find("closeBtn"));
        Assert.False(settings.settingPanel.activeSelf);
        Assert.True(toy.enabled);
        // 0.4f is compared as a double (about 0.4000000060), so the logged value must be the float
        // widened to a double, not the double 0.4.
        Assert.Contains(FirebaseAnalytics.Events, e => e.name == "setting_music" && (double)e.value == 0.4f);
        Assert.Contains(FirebaseAnalytics.Events, e => e.name == "setting_dialogue" && (double)e.value == 0.15f);
    }
}
