/*
 * Maps each tutorial text to the I2 Localization term whose key is spelled the same as the
 * property, and reads it through LocalizationManager.GetTranslation. The properties are
 * expression-bodied, so nothing is cached. Each read looks the term up again and returns it in
 * whatever language is current at that moment, so a screen that reads a text again after a
 * language change gets the new language. Changing a string literal changes which term is looked
 * up, while renaming a property alone does not.
 */
using I2.Loc;

/// <summary>
/// Tutorial texts, read from the localization terms of the same name. Each lesson takes its
/// title, explanation pages, challenge and tip from here.
/// </summary>
public static class PF_Language
{
    /// <summary>
    /// The intro lesson has a title and two pages but no challenge or tip term.
    /// </summary>
    public static string TUTORIAL_INTRO_TITLE => LocalizationManager.GetTranslation("TUTORIAL_INTRO_TITLE");
    /// <summary>
    /// Page keys count up from 01 with two digits. Nothing here groups them, so how many pages a
    /// lesson has shows only in which properties exist.
    /// </summary>
    public static string TUTORIAL_INTRO_01 => LocalizationManager.GetTranslation("TUTORIAL_INTRO_01");
    public static string TUTORIAL_INTRO_02 => LocalizationManager.GetTranslation("TUTORIAL_INTRO_02");
    /// <summary>
    /// Movement has a single page, then its challenge and tip.
    /// </summary>
    public static string TUTORIAL_MOVEMENT_TITLE => LocalizationManager.GetTranslation("TUTORIAL_MOVEMENT_TITLE");
    public static string TUTORIAL_MOVEMENT_01 => LocalizationManager.GetTranslation("TUTORIAL_MOVEMENT_01");
    public static string TUTORIAL_MOVEMENT_CHALLENGE => LocalizationManager.GetTranslation("TUTORIAL_MOVEMENT_CHALLENGE");
    public static string TUTORIAL_MOVEMENT_TIP => LocalizationManager.GetTranslation("TUTORIAL_MOVEMENT_TIP");
    /// <summary>
    /// Attacking, swapping, wave crashing and barriers each have two pages before their challenge
    /// and tip.
    /// </summary>
    public static string TUTORIAL_ATTACKING_TITLE => LocalizationManager.GetTranslation("TUTORIAL_ATTACKING_TITLE");
    public static string TUTORIAL_ATTACKING_01 => LocalizationManager.GetTranslation("TUTORIAL_ATTACKING_01");
    public static string TUTORIAL_ATTACKING_02 => LocalizationManager.GetTranslation("TUTORIAL_ATTACKING_02");
    public static string TUTORIAL_ATTACKING_CHALLENGE => LocalizationManager.GetTranslation("TUTORIAL_ATTACKING_CHALLENGE");
    public static string TUTORIAL_ATTACKING_TIP => LocalizationManager.GetTranslation("TUTORIAL_ATTACKING_TIP");
    public static string TUTORIAL_SWAPPING_TITLE => LocalizationManager.GetTranslation("TUTORIAL_SWAPPING_TITLE");
    public static string TUTORIAL_SWAPPING_01 => LocalizationManager.GetTranslation("TUTORIAL_SWAPPING_01");
    public static string TUTORIAL_SWAPPING_02 => LocalizationManager.GetTranslation("TUTORIAL_SWAPPING_02");
    public static string TUTORIAL_SWAPPING_CHALLENGE => LocalizationManager.GetTranslation("TUTORIAL_SWAPPING_CHALLENGE");
    public static string TUTORIAL_SWAPPING_TIP => LocalizationManager.GetTranslation("TUTORIAL_SWAPPING_TIP");
    public static string TUTORIAL_WAVECRASHING_TITLE => LocalizationManager.GetTranslation("TUTORIAL_WAVECRASHING_TITLE");
    public static string TUTORIAL_WAVECRASHING_01 => LocalizationManager.GetTranslation("TUTORIAL_WAVECRASHING_01");
    public static string TUTORIAL_WAVECRASHING_02 => LocalizationManager.GetTranslation("TUTORIAL_WAVECRASHING_02");
    public static string TUTORIAL_WAVECRASHING_CHALLENGE => LocalizationManager.GetTranslation("TUTORIAL_WAVECRASHING_CHALLENGE");
    public static string TUTORIAL_WAVECRASHING_TIP => LocalizationManager.GetTranslation("TUTORIAL_WAVECRASHING_TIP");
    /// <summary>
    /// Special attack and hype meter are the only lessons with three pages.
    /// </summary>
    public static string TUTORIAL_SPECIALATTACK_TITLE => LocalizationManager.GetTranslation("TUTORIAL_SPECIALATTACK_TITLE");
    public static string TUTORIAL_SPECIALATTACK_01 => LocalizationManager.GetTranslation("TUTORIAL_SPECIALATTACK_01");
    public static string TUTORIAL_SPECIALATTACK_02 => LocalizationManager.GetTranslation("TUTORIAL_SPECIALATTACK_02");
    public static string TUTORIAL_SPECIALATTACK_03 => LocalizationManager.GetTranslation("TUTORIAL_SPECIALATTACK_03");
    public static string TUTORIAL_SPECIALATTACK_CHALLENGE => LocalizationManager.GetTranslation("TUTORIAL_SPECIALATTACK_CHALLENGE");
    public static string TUTORIAL_SPECIALATTACK_TIP => LocalizationManager.GetTranslation("TUTORIAL_SPECIALATTACK_TIP");
    public static string TUTORIAL_BARRIERS_TITLE => LocalizationManager.GetTranslation("TUTORIAL_BARRIERS_TITLE");
    public static string TUTORIAL_BARRIERS_01 => LocalizationManager.GetTranslation("TUTORIAL_BARRIERS_01");
    public static string TUTORIAL_BARRIERS_02 => LocalizationManager.GetTranslation("TUTORIAL_BARRIERS_02");
    public static string TUTORIAL_BARRIERS_CHALLENGE => LocalizationManager.GetTranslation("TUTORIAL_BARRIERS_CHALLENGE");
    public static string TUTORIAL_BARRIERS_TIP => LocalizationManager.GetTranslation("TUTORIAL_BARRIERS_TIP");
    public static string TUTORIAL_HYPEMETER_TITLE => LocalizationManager.GetTranslation("TUTORIAL_HYPEMETER_TITLE");
    public static string TUTORIAL_HYPEMETER_01 => LocalizationManager.GetTranslation("TUTORIAL_HYPEMETER_01");
    public static string TUTORIAL_HYPEMETER_02 => LocalizationManager.GetTranslation("TUTORIAL_HYPEMETER_02");
    public static string TUTORIAL_HYPEMETER_03 => LocalizationManager.GetTranslation("TUTORIAL_HYPEMETER_03");
    public static string TUTORIAL_HYPEMETER_CHALLENGE => LocalizationManager.GetTranslation("TUTORIAL_HYPEMETER_CHALLENGE");
    public static string TUTORIAL_HYPEMETER_TIP => LocalizationManager.GetTranslation("TUTORIAL_HYPEMETER_TIP");
    /// <summary>
    /// Graduation ends the set with a title and a single text whose key carries no page number, and
    /// it has no challenge or tip.
    /// </summary>
    public static string TUTORIAL_GRADUATION_TITLE => LocalizationManager.GetTranslation("TUTORIAL_GRADUATION_TITLE");
    public static string TUTORIAL_GRADUATION => LocalizationManager.GetTranslation("TUTORIAL_GRADUATION");
}
