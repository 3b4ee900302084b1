/*
 * Plays music and sound effects by cross-fading two looping AudioSources. A new track starts on
 * the secondary source, and Update eases both volumes toward their targets. Once the secondary is
 * near full volume, Update hands its clip and sample position to the primary source. Requests made
 * during a fade are held in LoadedClip and replayed when the secondary stops. Timers move battle
 * music back to ambient and later fade ambient out. Every volume is scaled by the user's settings,
 * divided by 10.
 */
using UnityEngine;

public class AudioCommand : MonoBehaviour {
    float BattleTimer = 0;
    float AmbientTimer = 0;

    bool Transition = false;

    string LoadedClip = "None";

    float PrevTime = 0;

    /// <summary>
    /// PrimaryMusic is the settled track and SecondaryMusic the incoming one. Each *Volume field is
    /// a target, and each *TempVolume field is the eased value that is actually applied.
    /// </summary>
    AudioSource PrimaryMusic;
    AudioSource SecondaryMusic;

    float PrimaryVolume;
    float PrimaryTempVolume;

    float SecondaryVolume;
    float SecondaryTempVolume;

    AudioClip MenuMusic;
    AudioClip AmbientMusic;
    AudioClip BattleMusic;

    AudioClip UIClickDown;
    AudioClip UIClickUp;

    AudioClip TreeHit;
    AudioClip RockHit;
    AudioClip PlaceBuild;
    AudioClip BuildDeath;

    AudioClip TroopHit;
    AudioClip TroopDeath;
    AudioClip EnemyDeath;

    AudioClip Victory;
    AudioClip Defeat;
    AudioClip Warning;

    public void Awake()
    {
        PrimaryMusic = gameObject.AddComponent<AudioSource>();
        SecondaryMusic = gameObject.AddComponent<AudioSource>();

        PrimaryMusic.volume = 0f;
        PrimaryVolume = 0f;
        PrimaryTempVolume = 0f;

        SecondaryMusic.volume = 0f;
        SecondaryVolume = 0f;
        SecondaryTempVolume = 0f;

        PrimaryMusic.loop = true;
        SecondaryMusic.loop = true;

        LoadClips();
    }

    public void LoadClips()
    {
        MenuMusic = Resources.Load("Audio/Music/FK Theme (Menu)") as AudioClip;
        AmbientMusic = Resources.Load("Audio/Music/FK Theme (Ambient)") as AudioClip;
        BattleMusic = Resources.Load("Audio/Music/FK Theme (Battle)") as AudioClip;

        UIClickDown = Resources.Load("Audio/Effects/UI/ClickDown") as AudioClip;
        UIClickUp = Resources.Load("Audio/Effects/UI/ClickUp") as AudioClip;

        TreeHit = Resources.Load("Audio/Effects/Enviroment/Wood Chop") as AudioClip;
        RockHit = Resources.Load("Audio/Effects/Enviroment/Stone Pickaxe") as AudioClip;
        PlaceBuild = Resources.Load("Audio/Effects/Buildings/Thud") as AudioClip;
        BuildDeath = Resources.Load("Audio/Effects/Buildings/Building Collapse") as AudioClip;

        TroopHit = Resources.Load("Audio/Effects/Units/Sword Clash") as AudioClip;
        TroopDeath = Resources.Load("Audio/Effects/Units/Blood Squelch") as AudioClip;
        EnemyDeath = Resources.Load("Audio/Effects/Units/Goblin Death") as AudioClip;

        Victory = Resources.Load("Audio/Effects/Other/Victory") as AudioClip;
        Defeat = Resources.Load("Audio/Effects/Other/Defeat") as AudioClip;
        Warning = Resources.Load("Audio/Effects/Other/Warning") as AudioClip;
    }

    public void Update()
    {
        // This is exponential easing: each frame closes deltaTime*0.5 of the remaining gap. Going
        // from 0 toward 1, the value passes 0.95 after about ln(20)/0.5 ≈ 6 seconds, whatever the
        // frame rate.
        PrimaryTempVolume = Mathf.Lerp(PrimaryTempVolume, PrimaryVolume, Time.deltaTime * 0.5f);
        SecondaryTempVolume = Mathf.Lerp(SecondaryTempVolume, SecondaryVolume, Time.deltaTime * 0.5f);

        // This is the hand-off. The primary takes over the secondary's clip, position and volume,
        // so the music keeps playing without a jump, and the secondary is freed for the next
        // request.
        if (SecondaryMusic.isPlaying == true && SecondaryVolume - SecondaryTempVolume < 0.05f)
        {
            PrimaryVolume = SecondaryVolume;
            SecondaryVolume = 0;
            SecondaryTempVolume = 0;
            PrimaryTempVolume = PrimaryVolume;

            PrimaryMusic.clip = SecondaryMusic.clip;
            PrimaryMusic.timeSamples = SecondaryMusic.timeSamples;

            SecondaryMusic.Stop();
            PrimaryMusic.Play();

            Transition = false;
        }

        // BattleTimer is reset by every PlayMusic("Battle"). Battle music therefore continues
        // while battle requests keep arriving, and it switches to ambient after 5 seconds without
        // one.
        if (PrimaryMusic.clip == BattleMusic)
        {
            BattleTimer += Time.deltaTime;

            if (BattleTimer > 5f && SecondaryMusic.clip != AmbientMusic)
            {
                PlayMusic("Ambient");
            }
        }

        if (PrimaryMusic.clip == AmbientMusic)
        {
            AmbientTimer += Time.deltaTime;

            // After 20 seconds without an ambient request, the primary's target drops to 0 and the
            // music fades out. A later PlayMusic("Ambient") sets it back to 1.
            if (AmbientTimer > 20f)
            {
                PrimaryVolume = 0;
            }
        }

        // Only the most recent request made during a fade is kept, and it is replayed once the
        // secondary source has stopped.
        if (LoadedClip != "None" && SecondaryMusic.isPlaying == false)
        {
            PlayMusic(LoadedClip);
            LoadedClip = "None";
        }

        // UserMusic is divided by 10, so a setting of 10 plays at the eased volume and a setting
        // of 5 plays at half.
        PrimaryMusic.volume = PrimaryTempVolume * (Arc.DataCommand.UserMusic / 10f);
        SecondaryMusic.volume = SecondaryTempVolume * (Arc.DataCommand.UserMusic / 10f);
    }

    /// <summary>
    /// The new clip starts at the primary's current sample position. Primary fades toward 0 and
    /// secondary toward 1. Transition stays true until Update performs the hand-off.
    /// </summary>
    public void LoadMusic(AudioClip SentClip)
    {
        Transition = true;
        SecondaryTempVolume = 0;
        SecondaryMusic.clip = SentClip;
        SecondaryMusic.timeSamples = PrimaryMusic.timeSamples;
        SecondaryMusic.Play();

        PrimaryVolume = 0;
        SecondaryVolume = 1f;
    }

    public void PlayMusic(string SentType)
    {
        switch (SentType)
        {
            case "Menu": if (Transition == false) { LoadMusic(MenuMusic); } else { LoadedClip = "Menu"; }
                break;
            // If ambient is already the primary clip, no new track loads. The fade-out target is
            // simply restored to full.
            case "Ambient": AmbientTimer = 0; if (PrimaryMusic.clip != AmbientMusic) { if (Transition == false) { LoadMusic(AmbientMusic); } else { LoadedClip = "Ambient"; } } else if (Transition == false) { PrimaryVolume = 1f; }
                break;
            case "Battle": BattleTimer = 0; if (PrimaryMusic.clip != BattleMusic) { if (Transition == false) { LoadMusic(BattleMusic); } else { LoadedClip = "Battle"; } }
                break;
        }
    }

    public void PlayUI(string SentType, string SentName)
    {
        AudioClip LoadedEffect = null;
        float Multiplier = 1f;

        switch (SentType)
        {
            case "Button":
                if (SentName == "Press") { Multiplier = 0.5f; LoadedEffect = UIClickDown; }
                else if (SentName == "Release") { Multiplier = 0.25f; LoadedEffect = UIClickUp; }
                break;
            case "Sub":
                if (SentName == "Press") { Multiplier = 0.5f; LoadedEffect = UIClickDown; }
                else if (SentName == "Release") { Multiplier = 0.25f; LoadedEffect = UIClickUp; }
                break;

            case "Game":
                if (SentName == "Victory") { Multiplier = 0.5f; LoadedEffect = Victory; }
                else if (SentName == "Defeat") { Multiplier = 0.5f; LoadedEffect = Defeat; }
                else if (SentName == "Warning") { Multiplier = 1f; LoadedEffect = Warning; }
                break;
        }

        // Each volume multiplier is scaled by UserSound/10. A press plays at half of that volume
        // and a release at a quarter.
        AudioSource.PlayClipAtPoint(LoadedEffect, Vector3.zero, Multiplier * Arc.DataCommand.UserSound / 10f);
    }

    public void PlayEffect(Vector2 SentPos, string SentType, string SentName)
    {
        Vector3 NewPos = SentPos;

        // Effects requested within 0.01 seconds of the previous call are skipped. PrevTime is
        // updated on every call, including skipped ones.
        if (Time.time - PrevTime > 0.01f)
        {
            AudioClip LoadedEffect = null;
            float Multiplier = 1f;

            switch (SentType)
            {
                case "Enviroment":
                    if (SentName == "TreeHit") { Multiplier = 0.125f; LoadedEffect = TreeHit; }
                    else if (SentName == "RockHit") { Multiplier = 0.125f; LoadedEffect = RockHit; }
                    break;
                case "Building":
                    if (SentName == "PlaceBuild") { Multiplier = 0.5f; LoadedEffect = PlaceBuild; }
                    else if (SentName == "BuildDeath") { Multiplier = 0.5f; LoadedEffect = BuildDeath; }
                    break;
                case "Unit":
                    if (SentName == "TroopHit") { Multiplier = 0.5f; LoadedEffect = TroopHit; }
                    else if (SentName == "TroopDeath") { Multiplier = 0.5f; LoadedEffect = TroopDeath; }
                    else if (SentName == "EnemyDeath") { Multiplier = 0.5f; LoadedEffect = EnemyDeath; }
                    break;
            }

            // Volume is the multiplier jittered by ±0.15, times UserSound/10, times a zoom factor
            // of 1 − min(orthographicSize − 20, 100)/100. At size 60 the factor is 1 − 40/100 =
            // 0.6. At size 20 it is 1, and at 120 or above it is 0.
            AudioSource.PlayClipAtPoint(LoadedEffect, NewPos, (Multiplier + Random.Range(-0.15f, 0.15f)) * (Arc.DataCommand.UserSound / 10f) * (1f - Mathf.Min(Arc.CameraControl.MainCam.orthographicSize - 20f, 100f) / 100f));
        }

        PrevTime = Time.time;
    }

}
