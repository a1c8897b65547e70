using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneFill;

/// <summary>
/// The prefabs and assets the scenes hand to the game. A prefab is a root GameObject the engine
/// keeps as an asset (Engine.MarkAsPrefab): nothing on it wakes, it survives scene loads, and
/// Instantiate makes a live copy. Environments are registered for Resources.Load.
/// </summary>
public static partial class Prefabs
{
    public static GameObject Cell, Block, Wave, Barrier, Effect, ExplosionTrigger, Shield, ProfileName, StatElement, Popup;
    public static GameObject ControlsDisplay, HypeReady, ParryHighlight, ScoreDisplay, MultiDisplay;
    public static GameObject[] BlockColors, Modes;
    public static PF_AISettings[] AISettings;
    public static string[] EnvironmentPaths = { "Training", "Forest", "City", "Park", "FoodFest" };

    public static void Build()
    {
        Effect = New("Effect");
        Effect.AddComponent<ParticleSystem>();
        Add<TimedActivation>(Effect);

        Cell = New("Cell");
        Add<PF_Cell>(Cell);

        BlockColors = new GameObject[5];
        for (int i = 0; i < BlockColors.Length; i++)
            BlockColors[i] = ColorTemplate((PF_Block.BlockColor)i);
        Block = BlockPrefab();
        Barrier = BarrierPrefab();
        Wave = WavePrefab(New("Wave"));

        ExplosionTrigger = New("ExplosionTrigger");
        Add<PF_ExplosionTrigger>(ExplosionTrigger);
        Box(ExplosionTrigger, new Vector3(3, 2, 3));
        Add<TimedActivation>(ExplosionTrigger).duration = 0.5f;

        Shield = New("HandicapShield");
        Anim(Shield, "ShieldActive", "ShieldBreak");
        Add<PF_HandicapShield>(Shield).sprite = Child(Shield, "Sprite").AddComponent<SpriteRenderer>();

        ProfileName = New("ProfileName", true);
        ProfileName.AddComponent<Image>();
        Add<PF_ProfileName>(ProfileName);

        StatElement = New("StatElement", true);
        Add<PF_StatElement>(StatElement);

        Popup = New("Popup", true);
        Add<PF_Popup>(Popup);

        ControlsDisplay = New("ControlsDisplay", true);
        PF_ControlsDisplay controls = Add<PF_ControlsDisplay>(ControlsDisplay);
        controls.buttonSprites = new[] { Asset<Sprite>("AttackButton"), Asset<Sprite>("SwapButton"), Asset<Sprite>("HypeButton") };

        HypeReady = New("HypeReady");
        Add<AfterImage>(HypeReady);

        ParryHighlight = New("ParryHighlight");
        ParryHighlight.AddComponent<AudioSource>();
        Add<PF_ParryHighlight>(ParryHighlight);

        ScoreDisplay = New("ScoreDisplay", true);
        PF_ScoreDisplay score = Add<PF_ScoreDisplay>(ScoreDisplay);
        score.scoreLabel.transform.SetParent(score.scoreLabelGroup.transform, false);
        score.scoreLabel.text = "0";
        score.multiTitle.transform.SetParent(score.multiDisplayGroup.transform, false);
        score.multiValueLabel.transform.SetParent(score.multiDisplayGroup.transform, false);
        score.newHighscoreLabel.transform.SetParent(score.newHighscoreObject.transform, false);
        score.highscoreTitle.transform.SetParent(score.newHighscoreObject.transform, false);
        score.scorePopupPrefab = New("ScorePopup", true);
        Add<PF_ScorePopup>(score.scorePopupPrefab);
        score.popupEnd.localPosition = new Vector3(0, 100, 0);

        MultiDisplay = New("MultiDisplay", true);
        PF_MultiDisplay multi = Add<PF_MultiDisplay>(MultiDisplay);
        multi.multiLabel.text = "1.0X";

        AISettings = new PF_AISettings[3];
        float[] fuzzy = { 0.6f, 0.2f, 0f }, wait = { 0.7f, 0.5f, 0.2f }, maxDelay = { 1.2f, 0.75f, 0.4f }, minDelay = { 0.6f, 0.25f, 0.1f };
        for (int i = 0; i < 3; i++)
        {
            AISettings[i] = ScriptableObject.CreateInstance<PF_AISettings>();
            AISettings[i].name = new[] { "Easy", "Normal", "Hard" }[i];
            AISettings[i].fuzzyH = fuzzy[i];
            AISettings[i].waitChance = wait[i];
            AISettings[i].maxDelay = maxDelay[i];
            AISettings[i].minDelay = minDelay[i];
        }

        BuildCharacters();
        BuildModes();
        for (int i = 0; i < EnvironmentPaths.Length; i++)
            Engine.RegisterResource("Environments/" + EnvironmentPaths[i], EnvironmentPrefab((PF_Environment.EnvironmentType)i));
    }

    /// <summary>A new prefab root, marked before anything is added so nothing on it wakes.</summary>
    public static GameObject New(string name, bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        Engine.MarkAsPrefab(go);
        return go;
    }

    /// <summary>Only its colour is read: the random block pools hold these.</summary>
    static GameObject ColorTemplate(PF_Block.BlockColor color)
    {
        GameObject go = New("Block " + color);
        go.AddComponent<PF_Block>().blockColor = color;
        return go;
    }

    static GameObject BlockPrefab()
    {
        GameObject go = New("Block");
        Anim(go, "BlockSpawn", "BlockSwap");
        PF_Block block = go.AddComponent<PF_Block>();
        block.mesh = Mesh(go, "Mesh").transform;
        block.colorMats = Materials("Block");
        block.outlineMats = Materials("Outline");
        block.wildMats = Materials("Wild");
        block.outlines = new GameObject[4];
        for (int i = 0; i < 4; i++)
            block.outlines[i] = Mesh(go, "Outline" + i).gameObject;
        Fill(block);
        return go;
    }

    /// <summary>One material per block colour, WILD included.</summary>
    static Material[] Materials(string kind)
    {
        Material[] mats = new Material[(int)PF_Block.BlockColor.NONE];
        for (int i = 0; i < mats.Length; i++)
            mats[i] = Asset<Material>(kind + " " + (PF_Block.BlockColor)i);
        return mats;
    }

    static GameObject BarrierPrefab()
    {
        GameObject go = New("Barrier");
        go.layer = LayerMask.NameToLayer("Barrier");
        Box(go, new Vector3(0.9f, 1, 0.9f));
        Anim(go, "BarrierGrow", null, 0.25f, "BarrierCrush", "CrushComplete", 0.25f);
        PF_Barrier barrier = go.AddComponent<PF_Barrier>();
        barrier.mesh = Mesh(go, "Mesh").transform;
        barrier.shineLayer = Mesh(go, "Shine").gameObject;
        Fill(barrier);
        // The height shows on the board as a barrier; its number label stays hidden.
        barrier.countdown.gameObject.SetActive(false);
        return go;
    }

    /// <summary>
    /// A wave: a grid node that moves along its row, with a trigger box, its sound source and
    /// the mesh it shrinks in a crash.
    /// </summary>
    static GameObject WavePrefab(GameObject go, bool animal = false)
    {
        // The wave comes first, so its OnDestroy still finds the collider.
        PF_Wave wave = animal ? go.AddComponent<PF_AnimalWave>() : go.AddComponent<PF_Wave>();
        go.AddComponent<AudioSource>();
        Box(go, new Vector3(0.9f, 1, 0.9f));
        wave.meshRoot = Mesh(go, "Mesh").transform;
        wave.barrierPrefab = Barrier;
        wave.destructionPrefab = wave.crashPrefab = wave.parryPrefab = Effect;
        Fill(wave);
        return go;
    }

    static GameObject TargetPrefab(PF_TargetWave.TargetType type, float value)
    {
        GameObject go = New("Target " + type);
        PF_TargetWave wave = go.AddComponent<PF_TargetWave>();
        go.AddComponent<AudioSource>();
        Box(go, new Vector3(0.9f, 1, 0.9f));
        wave.meshRoot = Mesh(go, "Mesh").transform;
        wave.barrierPrefab = Barrier;
        wave.destructionPrefab = wave.crashPrefab = wave.parryPrefab = wave.crashedPopup = Effect;
        wave.type = type;
        wave.value = value;
        Fill(wave);
        return go;
    }

    static GameObject EnvironmentPrefab(PF_Environment.EnvironmentType type)
    {
        string name = Texts.Name(type.ToString());
        GameObject go = New(name);
        PF_Environment env;
        switch (type)
        {
            case PF_Environment.EnvironmentType.FOREST:
                go.AddComponent<AudioSource>().clip = Clip("Forest Wind", 30);
                PF_EnvironmentForest forest = go.AddComponent<PF_EnvironmentForest>();
                forest.leafParticles = new[] { Leaves(go, "LeavesLeft"), Leaves(go, "LeavesRight") };
                env = forest;
                break;
            case PF_Environment.EnvironmentType.CITY:
                env = go.AddComponent<PF_EnvironmentCity>();
                break;
            case PF_Environment.EnvironmentType.PARK:
                go.AddComponent<AudioSource>();
                PF_EnvironmentPark park = go.AddComponent<PF_EnvironmentPark>();
                park.secondaryMusic = Clip("Park Theme B", 120);
                park.leftGimmickWavePrefab = WavePrefab(New("AnimalWaveLeft"), true);
                park.rightGimmickWavePrefab = WavePrefab(New("AnimalWaveRight"), true);
                park.gimmickRandomBlock = Child(go, "GimmickBlocks").AddComponent<PooledRandomObject>();
                List<GameObject> blocks = new List<GameObject>(BlockColors);
                blocks.Add(ColorTemplate(PF_Block.BlockColor.GIMMICK));
                park.gimmickRandomBlock.objects = blocks.ToArray();
                env = park;
                break;
            case PF_Environment.EnvironmentType.FOOD_FEST:
                go.AddComponent<AudioSource>();
                PF_EnvironmentFoodFest fest = go.AddComponent<PF_EnvironmentFoodFest>();
                fest.secondaryMusic = Clip("FoodFest Theme B", 120);
                env = fest;
                break;
            default:
                env = go.AddComponent<PF_EnvironmentTraining>();
                break;
        }
        env.environmentType = type;
        env.music = Clip(name + " Theme", 120);
        Fill(env);
        return go;
    }

    static ParticleSystem Leaves(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<ParticleSystemRenderer>().sharedMaterial = Asset<Material>(name);
        return go.AddComponent<ParticleSystem>();
    }

    /// <summary>A child with a renderer and a material of its own.</summary>
    static MeshRenderer Mesh(GameObject parent, string name)
    {
        MeshRenderer r = Child(parent, name).AddComponent<MeshRenderer>();
        r.sharedMaterial = Asset<Material>(name);
        return r;
    }

    static BoxCollider Box(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return box;
    }

    /// <summary>
    /// A legacy Animation with the named clips (name, end event or null, length ...). Clips
    /// given by name alone last a quarter second and send nothing.
    /// </summary>
    public static Animation Anim(GameObject go, params object[] clips)
    {
        Animation anim = go.AddComponent<Animation>();
        for (int i = 0; i < clips.Length; i++)
        {
            AnimationClip clip = new AnimationClip { name = (string)clips[i], length = 0.25f };
            if (i + 2 < clips.Length && clips[i + 2] is float length)
            {
                clip.length = length;
                if (clips[i + 1] is string evt)
                    clip.events.Add(new AnimationEvent { time = length, functionName = evt });
                i += 2;
            }
            anim.AddClip(clip, clip.name);
            if (anim.clip == null)
                anim.clip = clip;
        }
        return anim;
    }

    public static T Asset<T>(string name) where T : Object
    {
        T asset = (T)System.Activator.CreateInstance(typeof(T), true);
        asset.name = name;
        return asset;
    }

    /// <summary>A music or sound clip of the given length in seconds.</summary>
    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
    }
}
