/*
 * Gathers shared constants: colours, resource path strings, and game-wide values such as frame
 * rates, durations, game modes and character IDs. PathDefine picks the per-language folders and
 * falls back to the English folder for any language it does not list. GameDefine converts a
 * character index to its ID.
 */
using UnityEngine;

// Colour definitions.
public static class ColorDefine
{
    /// <summary>
    /// These are static fields rather than readonly ones, so an assignment anywhere changes them
    /// for the whole game.
    /// </summary>
    public static Color BLACK = Color.black;
    public static Color TRANSPARENT_BLACK = new Color(0, 0, 0, 0f);
    public static Color TRANSPARENT_WHITE = new Color(1, 1, 1, 0f);
    public static Color WHITE = new Color(1, 1, 1, 1);
}

public static class PathDefine
{
    public const string RESOURCES = "Resources/";
    /// <summary>
    /// Joins to "Assets/Resources/".
    /// </summary>
    public const string RESOURCES_FULL = "Assets/" + RESOURCES;
    public const string TABLES = "Tables/";
    /// <summary>
    /// Gives "Tables/Text" with no trailing slash, unlike the other folder paths here.
    /// </summary>
    public const string MESSAGE_TABLES = TABLES + "Text";
    public const string MAPS = TABLES + "Map/";
    public const string ITEM_TABLES = TABLES + "Items/";

    public const string SOUND = "Sound/";
    public const string SOUND_SE = "Sound/SE/";
    public const string SOUND_VOICE = "Sound/Voice/";

    public const string VOICE_JP = "Sound/Voice/jp/";
    public const string VOICE_EG = "Sound/Voice/eg/";

    public static string GetMessageTablePath(GameDefine.Languages language)
    {
        if (language == GameDefine.Languages.Japanese)
        {
            return TABLES + "Text_jp/";
        }
        if (language == GameDefine.Languages.French)
        {
            return TABLES + "Text_fr/";
        }
        if (language == GameDefine.Languages.German)
        {
            return TABLES + "Text_ge/";
        }

        {
            return TABLES + "Text_eg/";
        }
    }

    public static string GetMixedMessageTablePath()
    {
        return TABLES + "Text/";
    }

    public static string GetVoicePath(GameDefine.Languages language)
    {
        if (language == GameDefine.Languages.Japanese)
        {
            return VOICE_JP;
        }

        // Only Japanese has its own voice folder, and every other language uses the English voice
        // path.
        return VOICE_EG;
    }
    
    public const string LANGUAGE_JAPANESE = "_jp/";
    public const string LANGUAGE_ENGLISH = "_eg/";
    public const string LANGUAGE_GERMAN = "_ge/";
    public const string LANGUAGE_FRENCH = "_fr/";
}

public static class GameDefine
{
    // 文字の始まりの四桁 
    public const int ID_MULTIPLIER = 1000;

    public enum Languages
    {
        Japanese = 0,
        English,
        German,
        French,
        Max,
    }

    /// <summary>
    /// Each ID is its CharacterIndex times ID_MULTIPLIER, so Male0 is 2000. GetCharaIDFromIndex
    /// relies on both enums keeping the same order.
    /// </summary>
    public enum CharacterID
    {
        None = 0,
        Female0 = 1 * ID_MULTIPLIER,
        Male0 = 2 * ID_MULTIPLIER,
        Dog0 = 3 * ID_MULTIPLIER,
    }

    public enum CharacterIndex
    {
        None = 0,
        Female0,
        Male0,
        Dog0,
        Max,
    }

    /// <summary>
    /// The first real character index, which skips None at 0.
    /// </summary>
    public const int CHARA_INDEX_START = 1;

    // フェード速度
    public const float FADE_DURATION = 0.65f;

    // The refresh rate of the game.
    public const int FPS = 60;
    public const int MENU_FPS = 30;
    public const int SLOW_FPS = 17;

    // View [s]
    public const float VIEW_DURATION = 60.0f;

    // View [s]
    public const float SPECIAL_VIEW_DURATION = 30.0f;

    // View [s]
    public const float TIME_TRIAL_VIEW_DURATION = 60.0f;

    // View [s]
    public const float NO_LIMIT_VIEW_DURATION = -1f;

    // 時間減少モード時 減少間隔
    public const float ITEM_DRAIN_DURATION = 1.0f;

    // 時間回復増加量 
    public const float TIME_RECOVERY_AMOUNT = 10.0f;

    public enum GameMode
    {
        Normal = 0,
        Time = 1,
        Reverse = 2,
        Tutorial = 3,
        Automatic = 4,
        Max = 5,
    }

    // スコア計算用倍率
    public const float SCORE_MULTIPLIER = 111.11f;

    // 回復が有効かどうか
    public const bool IS_RECOVERY_ENABLED = false;

    // PROGRESS率 最大
    public const int MAX_PERCENTAGE = 100;

    // レベル0はチュートリアル
    public const int TUTORIAL_LEVEL = 0;

    public enum Direction
    {
        Left = 0,
        Right,
        Up,
        Down,
        Max
    }

    // levelなどの数値は生成、UIなどで利用する
    public const int LEVEL_COUNT_PER_PAGE = 8;

    public static CharacterID GetCharaIDFromIndex(CharacterIndex index)
    {
        return GetCharaIDFromIndex((int)index);
    }

    public static CharacterID GetCharaIDFromIndex(int index)
    {
        // There is no range check: e.g. index 2 gives Male0 (2000), while index 4 (Max) gives
        // 4000, which no CharacterID names.
        return (CharacterID)(index * ID_MULTIPLIER);
    }
}
