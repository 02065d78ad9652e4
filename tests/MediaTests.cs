using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MediaTests : SceneTest
{
    [Fact]
    public void AudioManagerPlaysTheNamedClipFromTheArrayTheIndexPicks()
    {
        Playground p = Playground.Build();
        AudioManager audio = p.Audio.GetComponent<AudioManager>();
        AudioSource source = p.Audio.AddComponent<AudioSource>();

        Assert.Equal("Playground_Checkpoint", Sounds.GetClip(AudioManager.SFX.Playground_Checkpoint, (int)SFXMixerChannels.environment).name);
        audio.playAudio(source, AudioManager.SFX.Playground_Checkpoint, (int)SFXMixerChannels.player);
        Assert.False(source.isPlaying);
        audio.playAudio(source, AudioManager.SFX.Playground_Checkpoint, (int)SFXMixerChannels.environment);
        Assert.True(source.isPlaying);
        audio.stopAudio(source, 1f, 0f);
        Assert.False(source.isPlaying);

        Press(KeyCode.Space);
        Assert.True(Get<AudioSource>(p.Player.GetComponent<PlayerJump>(), "jumpSFX").isPlaying);
    }

    [Fact]
    public void SpheresAndThePlayersVoiceSoundOnTheGamesEvents()
    {
        Playground p = Playground.Build();
        AudioSource bounceSound = Get<AudioSource>(p.SphereBounce.GetComponent<SphereSFXManager>(), "SphereSFX");
        AudioSource staticSound = Get<AudioSource>(p.SphereStatic.GetComponent<SphereSFXManager>(), "SphereSFX");
        AudioSource voice = Get<AudioSource>(p.Player.GetComponent<PlayerVoiceManager>(), "VoiceSFX");

        TetherTo(p.SphereBounce);
        Assert.True(bounceSound.isPlaying);

        Engine.Run(2.5f);
        Assert.True(staticSound.isPlaying);

        Engine.Run(1f);
        p.SphereStatic.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 0);
        Assert.False(staticSound.isPlaying);
        Playground.Collide(p.SphereStatic, p.Player, Vector3.zero);
        Assert.True(staticSound.isPlaying);

        Assert.False(voice.isPlaying);
        RespawnManager.Instance.Respawn(p.Player);
        Assert.True(voice.isPlaying);
    }

    [Fact]
    public void AmbienceFadesToHalfAndBackAndPlayerSoundsSwitchTheirLoops()
    {
        Playground p = Playground.Build();
        GameObject ambient = p.Make("Ambience", Vector3.zero);
        AudioSource ambientSource = ambient.AddComponent<AudioSource>();
        Ambience ambience = ambient.AddComponent<Ambience>();
        ambience.FadeSpeed = 0.5f;
        GameObject sounds = p.Make("PlayerSounds", Vector3.zero);
        sounds.AddComponent<AudioSource>();
        PlayerSounds playerSounds = sounds.AddComponent<PlayerSounds>();
        playerSounds.FormAudioSource = sounds.AddComponent<AudioSource>();
        playerSounds.WalkSound = AudioClip.Create("Walk", 44100, 1, 44100, false);
        playerSounds.SwarmSound = AudioClip.Create("Swarm", 44100, 1, 44100, false);
        playerSounds.SplitSound = AudioClip.Create("Split", 44100, 1, 44100, false);
        playerSounds.SolidifySound = AudioClip.Create("Solidify", 44100, 1, 44100, false);
        p.ActivateAll();
        Engine.Frame();

        ambience.FadeQuiet();
        Engine.Run(1.2f);
        Assert.InRange(ambientSource.volume, 0.49f, 0.5f);
        ambience.FadeIn();
        Engine.Run(1.2f);
        Assert.InRange(ambientSource.volume, 1f, 1.01f);

        playerSounds.PlayWalkSound();
        Assert.Same(playerSounds.WalkSound, playerSounds.FormAudioSource.clip);
        Assert.True(playerSounds.FormAudioSource.isPlaying);
        playerSounds.PlaySplitSound();
        Assert.Same(playerSounds.SwarmSound, playerSounds.FormAudioSource.clip);
        Assert.True(playerSounds.SwitchAudioSource.isPlaying);
        playerSounds.PlaySolidifySound();
        Assert.False(playerSounds.FormAudioSource.isPlaying);
    }

    [Fact]
    public void EscapePausesAndFromASubmenuGoesBackToTheEscapeMenuInsteadOfResuming()
    {
        Playground p = Playground.Build();
        GameObject menus = p.Make("Menus", Vector3.zero);
        EscapeMenuManager escape = menus.AddComponent<EscapeMenuManager>();
        GameObject escapeMenu = p.Make("EscapeMenu", Vector3.zero);
        GameObject options = p.Make("Options", Vector3.zero);
        GameObject controls = p.Make("Controls", Vector3.zero);
        Playground.Set(escape, "EscapeMenu", escapeMenu);
        Playground.Set(escape, "OptionsMenu", options);
        Playground.Set(escape, "ControllsMenu", controls);
        p.ActivateAll();
        escapeMenu.SetActive(false);
        options.SetActive(false);
        controls.SetActive(false);

        p.SphereBounce.transform.position = new Vector3(0, 0.5f, 4);
        Press(KeyCode.Escape);
        Assert.True(escapeMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Click(0);
        Assert.False(TetherManager.Instance.IsAttached);

        escapeMenu.SetActive(false);
        options.SetActive(true);
        Press(KeyCode.Escape);
        Assert.False(options.activeSelf);
        Assert.True(escapeMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        Press(KeyCode.Escape);
        Assert.False(escapeMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Press(KeyCode.Mouse0, 0.08f);
        Assert.Same(p.SphereBounce, TetherManager.Instance.AttachedObject);

        escape.ReturnToMenu();
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ScreensSwitchAndTheTitleLeavesOnAnyKey()
    {
        Playground p = Playground.Build();
        GameObject screens = p.Make("Screens", Vector3.zero);
        ScreenManager screenManager = screens.AddComponent<ScreenManager>();
        screenManager.Screens = new[] { p.Make("Menu", Vector3.zero), p.Make("Game", Vector3.zero), p.Make("Pause", Vector3.zero) };
        GameObject title = p.Make("Title", Vector3.zero);
        title.AddComponent<TitleManager>();
        p.ActivateAll();
        Engine.Frame();
        Assert.True(screenManager.Screens[0].activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);

        screenManager.ChangeScreen(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        screenManager.ChangeScreen(2);
        Assert.Equal(0f, Time.timeScale);
        screenManager.ChangeScreen(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(screenManager.Screens[1].activeSelf);
        Assert.False(screenManager.Screens[2].activeSelf);
        screenManager.ChangeScreen(2);
        screenManager.ChangeScreen(1);
        screenManager.ChangeScreen(2);
        Assert.Equal(0f, Time.timeScale);
        screenManager.ChangeScreen(1);

        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Press(KeyCode.Return, 0.06f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(title == null);
    }

    [Fact]
    public void ButtonsToggleControlsLabelsHazeVolumeAndItsComponentsAndCreditsShow()
    {
        Playground p = Playground.Build();
        GameObject manager = p.Make("GameManager", Vector3.zero);
        GameManager game = manager.AddComponent<GameManager>();
        game.controlText = Playground.Child("Controls", manager.transform).AddComponent<TextMeshProUGUI>();
        GameObject button = p.Make("HazeButton", Vector3.zero);
        Button onOff = button.AddComponent<Button>();
        TextMeshProUGUI label = Playground.Child("Label", button.transform).AddComponent<TextMeshProUGUI>();
        button.AddComponent<OnOffButton>();
        GameObject post = p.Make("PostProcessing", Vector3.zero);
        Volume volume = post.AddComponent<Volume>();
        volume.profile = new VolumeProfile();
        volume.profile.components.Add(new VolumeComponent());
        volume.profile.components.Add(new VolumeComponent());
        GameObject haze = p.Make("DistortionPlane", Vector3.zero);
        GameObject options = p.Make("Options", Vector3.zero);
        PostProcessingManager postManager = options.AddComponent<PostProcessingManager>();
        postManager.index = 1;
        options.AddComponent<OptionsManager>();
        GameObject credits = p.Make("Credits", Vector3.zero);
        GameObject creditZone = p.Make("CreditZone", Vector3.zero);
        creditZone.AddComponent<CreditTriggerScript>().creditStuff = credits;
        p.ActivateAll();
        Engine.Frame();

        game.ShowControls();
        Assert.False(game.controlText.gameObject.activeSelf);
        game.ShowControls();
        Assert.True(game.controlText.gameObject.activeSelf);

        onOff.onClick.Invoke();
        Assert.Equal("Off", label.text);
        onOff.onClick.Invoke();
        Assert.Equal("On", label.text);

        postManager.ToggleHaze(false);
        Assert.False(haze.activeSelf);
        postManager.ToggleComponent(false);
        Assert.False(volume.profile.components[1].active);
        Assert.True(volume.profile.components[0].active);
        postManager.ToggleVolume(false);
        Assert.False(post.activeSelf);
        postManager.ToggleVolume(true);
        Assert.True(post.activeSelf);

        Assert.False(credits.activeSelf);
        Playground.Trigger(creditZone, p.Player);
        Assert.True(credits.activeSelf);
    }

    [Fact]
    public void GlowAndLightsChangeOnTheirIntervalAndThe2DCameraFollowsItsTarget()
    {
        Playground p = Playground.Build();
        GlowShaderScript glow = p.Make("Glow", Vector3.zero).AddComponent<GlowShaderScript>();
        glow.minValue = 2f;
        glow.maxValue = 3f;
        glow.interval = 0.1f;
        GameObject spot = p.Make("Spot", Vector3.zero);
        Light light = spot.AddComponent<Light>();
        SpotlightColorChange colours = spot.AddComponent<SpotlightColorChange>();
        Playground.Set(colours, "interval", 0.1f);
        Playground.Set(colours, "colors", new[] { Color.blue });
        GameObject camera2D = p.Make("Camera2D", new Vector3(0, 0, -10));
        CameraFollow2 follow = camera2D.AddComponent<CameraFollow2>();
        follow.PlayerRef = p.Make("Target", new Vector3(10, 0, 0));
        GameObject view = p.Make("Main Camera", Vector3.zero);
        GameObject plane = p.Make("DistortionPlane", Vector3.zero);
        plane.transform.rotation = Quaternion.Euler(90, 0, 0);
        CameraDistortionFollow distortion = plane.AddComponent<CameraDistortionFollow>();
        distortion.cam = view.AddComponent<Camera>();
        distortion.distance = new Vector3(0, 0, 3);
        p.ActivateAll();

        Engine.Run(0.08f);
        Assert.Equal(0f, Shader.GetGlobalFloat("_colorValue"));
        Assert.Equal(Color.white, light.color);
        Engine.Run(0.04f);
        Assert.InRange(Shader.GetGlobalFloat("_colorValue"), 2f, 3f);
        Assert.Equal(Color.blue, light.color);

        Engine.Run(0.38f);
        Assert.Equal(5f, camera2D.transform.position.x, 2);
        Assert.Equal(-10f, camera2D.transform.position.z);

        view.transform.position = new Vector3(-4, 8, -10);
        view.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Frame();
        Assert.Equal(-1f, plane.transform.position.x, 3);
        Assert.Equal(-10f, plane.transform.position.z, 3);
        Assert.Equal(0f, Vector3.Angle(Vector3.right, plane.transform.up), 1);
    }

    [Fact]
    public void AProjectileStartsAheadOfItsShooterAndThePathEnemyLeavesOnTouchingABoidOrThePlayer()
    {
        Playground p = Playground.Build();
        GameObject shot = p.Make("Shot", Vector3.zero);
        shot.AddComponent<SpriteRenderer>().size = new Vector2(1, 2);
        shot.AddComponent<Rigidbody2D>();
        shot.transform.localScale = new Vector3(1, 3, 1);
        AbstractProjectile projectile = shot.AddComponent<AbstractProjectile>();
        GameObject enemy = p.Make("Enemy", Vector3.zero);
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<EnemyPathSystemUse>();
        GameObject wall = p.Make("Wall", Vector3.zero);
        GameObject boid = p.Make("Boid", Vector3.zero);
        boid.tag = "Boid";
        p.ActivateAll();
        Engine.Frame();

        projectile.SetDirection(new Vector2(0, 4));
        Assert.Equal(new Vector3(0, 3, 0), shot.transform.position);

        enemy.SendMessage("OnCollisionEnter2D", new Collision2D(wall));
        Engine.Frame();
        Assert.True(enemy != null);
        enemy.SendMessage("OnCollisionEnter2D", new Collision2D(boid));
        Engine.Frame();
        Assert.True(enemy == null);
    }
}
