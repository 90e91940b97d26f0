/*
 * Holds the game's fixed data as constants and static collections: coin prices and rewards,
 * resource path strings for prefabs, sprites, effects, animations and sounds, prop and video-use
 * keys, and lookup tables from item types to paths. Nothing here changes after start-up. The
 * dictionaries and lists are built once, when each class is first used, and other code then reads
 * them. Many paths join a folder constant with a file name. Several item families share a prefix
 * to which a number is appended, so a prefix and its numbered entries must stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coin costs kept as const integers. C# copies a const value into every place that reads it, so
/// changing one needs a rebuild of all code that uses it.
/// </summary>
public class Price
{
	//out of move buy 5 buy moves
	public const int OutOfMove1 = 900;
    //out of move buy 10 buy moves
    public const int OutOfMove2 = 1200;
    //out of move buy 15 buy moves
    public const int OutOfMove3 = 1500;
    //magic hammer
    public const int MagicHammer = 400;
    //magic bomb
    public const int MagicColRowBreaker = 500;
    //magic same
    public const int MagicSame = 500;
    //before begin item col row
    public const int GameBeforeItemColRow = 400;
    //before begin item bomb
    public const int GameBeforeItemBomb = 500;
    //before begin item same
    public const int GameBeforeItemRainbow = 400;

    /// <summary>
    /// Maps a booster type to its coin cost by switching on the value. For example, SingleDestroy
    /// returns MagicHammer, 400, and SameDestroy returns MagicSame, 500.
    /// </summary>
    public static int GetMagicPrice(BoosterType type){
        switch (type) {
            case BoosterType.SingleDestroy:
                return MagicHammer;
            case BoosterType.BombDestroy:
                return MagicColRowBreaker;
            case BoosterType.SameDestroy:
                return MagicSame;
            // Any booster type not listed above, including enum values added later, falls through
            // to the column-row breaker price. It therefore costs 500, the same as BombDestroy.
            default:
                return MagicColRowBreaker;
        }     
    }
}

/// <summary>
/// Coin amounts that are granted rather than charged: 10 for finishing a level and 30 for watching
/// a video.
/// </summary>
public class CoinAward{
	public const int LevelFinish = 10;
	public const int WatchVideo = 30;
}

/// <summary>
/// 游戏配置信息
/// </summary>
public class Configure : MonoBehaviour
{
    // -------------------------------- play scene resource path   ---
    public const string NoneTilePrefabPath = "Prefabs/PlayScene/TileLayer/NoneTile";
    /// <summary>
    /// Tile prefab paths, given without file extensions. The none, light and dark tiles all sit in
    /// the TileLayer folder.
    /// </summary>
    public const string LightTilePrefabPath = "Prefabs/PlayScene/TileLayer/LightTile";
    public const string DarkTilePrefabPath = "Prefabs/PlayScene/TileLayer/DarkTile";
    public const string NodePrefabPath = "Prefabs/PlayScene/Node";
    /// <summary>
    /// Board border folders, one per side. Each ends with a slash so a file name can be appended to
    /// give a full path. TileBar, further down, is their common parent folder.
    /// </summary>
    public const string TileBoardTop = "Prefabs/PlayScene/TileLayer/Top/";
    public const string TileBoardBottom = "Prefabs/PlayScene/TileLayer/Bottom/";
    public const string TileBoardRight = "Prefabs/PlayScene/TileLayer/Right/";
    public const string TileBoardLeft = "Prefabs/PlayScene/TileLayer/left/";
    public const string Mask = "Prefabs/PlayScene/Mask";
    public const string TileBar = "Prefabs/PlayScene/TileLayer/";
    /// <summary>
    /// CookieSpritePrefix and cookiePrefix take a number appended to them. Cookie1 through Cookie6
    /// spell out the results for 0 to 5, so Cookie1 equals cookiePrefix followed by 0.
    /// </summary>
    public const string CookieSpritePrefix = "Textures/symbol/f";
    public const string cookiePrefix = "Prefabs/Cookies/f";
    public const string Cookie1 = "Prefabs/Cookies/f0";
    public const string Cookie2 = "Prefabs/Cookies/f1";
    public const string Cookie3 = "Prefabs/Cookies/f2";
    public const string Cookie4 = "Prefabs/Cookies/f3";
    public const string Cookie5 = "Prefabs/Cookies/f4";
    public const string Cookie6 = "Prefabs/Cookies/f5";
    /// <summary>
    /// Stone prefabs are numbered 1 to 5, not from 0 like the cookies. StoneOil sits beside them in
    /// the Items folder.
    /// </summary>
    public const string StoneSpritePrefix = "Textures/symbol/stone";
    public const string Stone1 = "Prefabs/Items/stone1";
    public const string Stone2 = "Prefabs/Items/stone2";
    public const string Stone3 = "Prefabs/Items/stone3";
    public const string Stone4 = "Prefabs/Items/stone4";
    public const string Stone5 = "Prefabs/Items/stone5";
    public const string StoneOil = "Prefabs/Items/stone_oil";
    /// <summary>
    /// The cat prefabs are named f12 and f13. CatSpritePrefix ends in f1, so appending 2 or 3 to it
    /// gives sprite names with the same endings, such as Textures/symbol/f12.
    /// </summary>
    public const string CatSpritePrefix = "Textures/symbol/f1";
    public const string Cat1 = "Prefabs/Items/f12";
    public const string Cat2 = "Prefabs/Items/f13";
    public const string TargetBombSprite = "Textures/symbol/target_bomb";
    /// <summary>
    /// Coconut constants point to move_stone files numbered 1 to 3. Only the first has its own
    /// sprite constant.
    /// </summary>
    public const string Coconut1Sprite = "Textures/symbol/move_stone1";
    public const string Coconut1 = "Prefabs/Items/move_stone1";
    public const string Coconut2 = "Prefabs/Items/move_stone2";
    public const string Coconut3 = "Prefabs/Items/move_stone3";
    /// <summary>
    /// The jelly and jelly bear prefabs sit in their own JellyBear folder rather than in Items.
    /// </summary>
    public const string Jelly1 = "Prefabs/JellyBear/jelly1";
    public const string Jelly2 = "Prefabs/JellyBear/jelly2";
    public const string JellyBear = "Prefabs/JellyBear/jellybear";
    public const string Lock1 = "Prefabs/Items/lock1";
    public const string Lock2 = "Prefabs/Items/lock2";
    /// <summary>
    /// Oil has one sprite path plus two prefabs, Oil1 and Oil2. MovableOilPrefabPrefix is a prefix
    /// and needs a suffix before it names a file.
    /// </summary>
    public const string Oil1Sprite = "Textures/symbol/oil1";
    public const string Oil1 = "Prefabs/Items/Oil1";
    public const string Oil2 = "Prefabs/Items/Oil2";
    public const string MovableOilPrefabPrefix = "Prefabs/Items/moveoil";
    /// <summary>
    /// Chocolate1 and Chocolate2 are sprite paths, while Chocolate3 to Chocolate6 are prefab paths,
    /// so these numbered names do not all point to the same kind of asset. The lower-case
    /// chocolate1 at the end of this block is a separate prefab constant.
    /// </summary>
    public const string Chocolate1 = "Textures/symbol/chocolate1";
    public const string Chocolate2 = "Textures/symbol/chocolate2";
    public const string Chocolate3 = "Prefabs/Items/chocolate_3";
    public const string Chocolate4 = "Prefabs/Items/chocolate_4";
    public const string Chocolate5 = "Prefabs/Items/chocolate_5";
    public const string Chocolate6 = "Prefabs/Items/chocolate_6";
    public const string SpriteSame = "Textures/symbol/same";
    /// <summary>
    /// Special cookie variants follow one pattern: a sprite prefix in Textures/symbol plus six
    /// prefabs suffixed 0 to 5. For example, cookie3ColumnBreaker is Prefabs/Cookies/col2, and its
    /// sprite is CookieColumnBreakerPrefix followed by 2.
    /// </summary>
    public const string CookieColumnBreakerPrefix = "Textures/symbol/col";
    public const string cookie1ColumnBreaker = "Prefabs/Cookies/col0";
    public const string cookie2ColumnBreaker = "Prefabs/Cookies/col1";
    public const string cookie3ColumnBreaker = "Prefabs/Cookies/col2";
    public const string cookie4ColumnBreaker = "Prefabs/Cookies/col3";
    public const string cookie5ColumnBreaker = "Prefabs/Cookies/col4";
    public const string cookie6ColumnBreaker = "Prefabs/Cookies/col5";
    public const string CookieRowBreakerPrefix = "Textures/symbol/row";
    public const string cookie1RowBreaker = "Prefabs/Cookies/row0";
    public const string cookie2RowBreaker = "Prefabs/Cookies/row1";
    public const string cookie3RowBreaker = "Prefabs/Cookies/row2";
    public const string cookie4RowBreaker = "Prefabs/Cookies/row3";
    public const string cookie5RowBreaker = "Prefabs/Cookies/row4";
    public const string cookie6RowBreaker = "Prefabs/Cookies/row5";
    /// <summary>
    /// The first bomb constant starts with an upper-case C and the rest with a lower-case c. C#
    /// treats these as distinct identifiers, so callers must use the exact spelling.
    /// </summary>
    public const string CookieBombBreakerPrefix = "Textures/symbol/bomb";
    public const string Cookie1BombBreaker = "Prefabs/Cookies/bomb0";
    public const string cookie2BombBreaker = "Prefabs/Cookies/bomb1";
    public const string cookie3BombBreaker = "Prefabs/Cookies/bomb2";
    public const string cookie4BombBreaker = "Prefabs/Cookies/bomb3";
    public const string cookie5BombBreaker = "Prefabs/Cookies/bomb4";
    public const string cookie6BombBreaker = "Prefabs/Cookies/bomb5";
    /// <summary>
    /// The rainbow prefab file is named same, like SpriteSame and the effect_same_ effects below.
    /// </summary>
    public const string rainbow = "Prefabs/Cookies/same";
    public const string monster = "Prefabs/Items/CW_mmc";
    public const string AnimMonster = "Prefabs/Items/monsterItem";
    /// <summary>
    /// Butterfly prefabs use fish file names suffixed 0 to 5. For the sprites, TypeResourcePathDict
    /// appends 1 to 6 to ButterflySpritePrefix, so Butterfly1's sprite is fish1 while its prefab
    /// constant butterfly1 is fish0.
    /// </summary>
    public const string butterflyPrefix = "Prefabs/Items/fish";
    public const string ButterflySpritePrefix = "Textures/symbol/fish";
    public const string butterfly1 = "Prefabs/Items/fish0";
    public const string butterfly2 = "Prefabs/Items/fish1";
    public const string butterfly3 = "Prefabs/Items/fish2";
    public const string butterfly4 = "Prefabs/Items/fish3";
    public const string butterfly5 = "Prefabs/Items/fish4";
    public const string butterfly6 = "Prefabs/Items/fish5";
    /// <summary>
    /// Egg prefabs follow the same pattern as the cookies: eggPrefix plus 0 to 5 gives egg1 to
    /// egg6.
    /// </summary>
    public const string eggPrefix = "Prefabs/Items/egg";
    public const string egg1 = "Prefabs/Items/egg0";
    public const string egg2 = "Prefabs/Items/egg1";
    public const string egg3 = "Prefabs/Items/egg2";
    public const string egg4 = "Prefabs/Items/egg3";
    public const string egg5 = "Prefabs/Items/egg4";
    public const string egg6 = "Prefabs/Items/egg5";
    /// <summary>
    /// timebombPrefix is the Timebomb entry in typePrefixDict. timebombNumberPrefix is a separate
    /// prefix in the sprite folder.
    /// </summary>
    public const string timebombPrefix = "Prefabs/Items/timer_bomb";
    public const string timebombNumberPrefix = "Textures/symbol/num";
    /// <summary>
    /// chocolatePrefix followed by 1 gives Textures/symbol/chocolate1, the same string as the
    /// Chocolate1 constant. TypeResourcePathDict builds the Chocolate sprite path that way.
    /// </summary>
    public const string chocolatePrefix = "Textures/symbol/chocolate";
    public const string verticalBar = "Prefabs/PlayScene/map_bar_d0";
    public const string horizontalBar = "Prefabs/PlayScene/map_bar_d1";
    public const string chocolate1 = "Prefabs/Items/chocolate1";
    // factory view
    public const string basketFrame = "Sprites/basket_frame";
    public const string factoryPrefix = "Sprites/basket";

    // -------------------------------- common prefab path -------------
    public const string PrefabsPath = "Prefabs/";

    // -------------------------------- firefly ------------------------
    public const string FireflyPrefab = "Prefabs/Items/target_firefly";
    public const string FireflyBoxPrefab = "Prefabs/Items/symbol_firfly_box";
    public const string FootclothPrefab = "Prefabs/Items/footcloth";

    // -------------------------------- target  ------------------------
    public const string TargetPath = "Prefabs/Target/";
    /// <summary>
    /// Equal to TargetPath followed by target_bomb, but written out in full rather than built from
    /// TargetPath.
    /// </summary>
    public const string TargetBombPrefab = "Prefabs/Target/target_bomb";

    // -------------------------------- sprite path --------------------
    public const string SpritePath = "Textures/symbol/";
    public const string CakeLeftBottom = "Textures/symbol/cake_left_bottom";
    public const string CakeLeftTop = "Textures/symbol/cake_left_top";
    public const string CakeRightBottom = "Textures/symbol/cake_right_bottom";
    public const string CakeRightTop = "Textures/symbol/cake_right_top";
    /// <summary>
    /// HardStone also serves as the HardStone entry in typePrefixDict.
    /// </summary>
    public const string HardStone = "Sprites/hardstone";
    public const string MovableOil = "Textures/symbol/moveoil";
    public const string Footcloth = "Textures/symbol/footcloth";

    // -------------------------------- map            -----------
    public const string MapRoadAngle = "Textures/map/map_road_angle";
    public const string MapRoadBar = "Textures/map/map_road_bar";

    // -------------------------------- word  ---------------------
    private const string WordPath = "Textures/word/";
    /// <summary>
    /// Word banner sprite paths. WordNoMoreMatches and WordNoMatches hold the same string, so
    /// either name loads the same image.
    /// </summary>
    public const string WordMissionComplete = "Textures/word/word_complete"; 
    public const string WordReadyGo = "Textures/word/word_readygo";
    public const string WordNoMoreMatches = "Textures/word/word_no_more_matches";
    public const string WordAmazing = "Textures/word/word_amaze";
    public const string WordExcited = "Textures/word/word_excited";
    public const string WordIncredible = "Textures/word/word_incredible";
    public const string WordNoMoreMove = "Textures/word/word_no_more_move";
    public const string WordNoMoreTime = "Textures/word/word_no_more_time";
    public const string WordNoMatches = "Textures/word/word_no_more_matches";
    public const string WordNoMatchesShuffling = "Textures/word/word_shuffing";
    public const string map_exit = "Textures/map/map_exit";
    
    // -------------------------------- effect -------------------------
    public const string FXPath = "Effects/Common/";
    public const string HDFXPath = "Effects/hd/";
    public const string FX_Explosion_ChocolatePrefix = FXPath + "effect_xiaochu_chocolate";
    public const string FX_Explosion_LockPrefix = FXPath + "effect_xiaochu_lock1";
    public const string FX_Explosion_JellyPrefix = FXPath + "effect_xiaochu_jelly";
    /// <summary>
    /// The HardStone and Cake explosion paths use the FX folder instead of FXPath, as do the three
    /// FX and CFX entries below.
    /// </summary>
    public const string FX_Explosion_HardStonePrefix = "FX/FXExplosionHardStone";
    public const string FX_Explosion_CakePrefix = "FX/FXExplosionCake";
    public const string FX_Explosion_MoveStonePrefix = FXPath + "effect_xiaochu_move_stone";
    public const string FX_Explosion_StonePrefix = FXPath + "effect_xiaochu_stone";
    /// <summary>
    /// FX_Explosion_OilePrefix and FX_Explosion_MoveOilPrefix resolve to the same effect file.
    /// </summary>
    public const string FX_Explosion_OilePrefix = FXPath + "effect_xiaochu_move_oil";
    public const string FX_Explosion_StoneOil = FXPath + "effect_xiaochu_stone_oil";
    public const string FX_Explosion_MoveOilPrefix = FXPath + "effect_xiaochu_move_oil";
    public const string FX_Explosion_Stone1 = FXPath + "effect_xiaochu_stone1";
    public const string FX_Sphere_02 = "FX/Sphere_02";
    public const string FX_Star_Burst_03 = "FX/Star_Burst_03";
    public const string CFX_Firework_Trails_Gravity = "FX/CFX_Firework_Trails_Gravity";
    public const string CFX_Firework_Blue = "FX/CFX_Firework_Blue";

    /// <summary>
    /// EffectPath holds the same folder string as FXPath. The constants below are built from
    /// EffectPath, and being private, it is reachable only through them.
    /// </summary>
    private const string EffectPath = "Effects/Common/";
    public const string effect_xiaochu_f = EffectPath + "effect_xiaochu_f";
    public const string effect_bomb_explode = EffectPath + "effect_bomb_explode";
    /// <summary>
    /// effect_bomb_explode9 points to effect_bomb_explode_new. effect_magic_bomb, further down,
    /// reuses the same file as effect_bomb_explode.
    /// </summary>
    public const string effect_bomb_explode9 = EffectPath + "effect_bomb_explode_new";
    public const string effect_symbol_box = EffectPath + "effect_symbol_box";
    public const string effect_shuxiao1 = EffectPath + "effect_shuxiao_jianhua1";
    public const string effect_hengxiao1 = EffectPath + "effect_hengxiao_jianhua1";
    public const string effect_same_daiji = EffectPath + "effect_same_daiji";
    public const string effect_same_fly = EffectPath + "effect_same_fly1";
    public const string effect_same_shouji = EffectPath + "effect_same_shouji";
    public const string effect_same_shouji_normal = EffectPath + "effect_same_shouji_normal";
    public const string effect_same_fashe = EffectPath + "effect_same_fashe";
    public const string effect_same_fly_end = EffectPath + "effect_same_fly_end";
    public const string effect_collect = EffectPath + "effect_collect";
    public const string effect_shoujiwu = EffectPath + "effect_shoujiwu"; 
    public const string effect_same_two1 = EffectPath + "effect_same_two1";
    public const string effect_same_two2 = EffectPath + "effect_same_two2";
    public const string effect_magic_bomb = EffectPath + "effect_bomb_explode";
    public const string effect_chuizi_daji = EffectPath + "effect_chuizi_daji";
    public const string effect_shijianboom = EffectPath + "effect_shijianboom";
    public const string effect_chuansongmen = EffectPath + "effect_chuansongmen";
    public const string effect_chuansongmen1 = EffectPath + "effect_chuansongmen1";
    public const string effect_score_middle = EffectPath + "effect_score_middle";
    public const string effect_hengxiao_daiji = EffectPath + "effect_hengxiao_daiji";
    public const string effect_egg_f = EffectPath + "effect_egg_f";
    public const string FX_Rainbow_Blast = EffectPath + "effect_rainbow_blast";
    // -------------------------------- anim            -----------
    public const string AnimationPath = "Prefabs/Anim/";
    public const string FireflyAnim = AnimationPath + "target_firefly_0";
    public const string MovieAnim = AnimationPath + "movieAnim";
    public const string FlyingCoin = AnimationPath + "effect_coin_6";
    public const string AnimFreeCoin = AnimationPath + "AnimFreeCoin";
    public const string AnimMagicHammer = AnimationPath + "hammer";
    public const string AnimMagicBomb = AnimationPath + "bomb";
    public const string AnimMagicSame = AnimationPath + "magicSame";
    /// <summary>
    /// LevelSelect and LevelPlay are bare names with no folder, unlike the resource paths around
    /// them.
    /// </summary>
    public const string LevelSelect = "LevelSelect";
    public const string LevelPlay = "Play";
    /// <summary>
    /// Spine animation prefabs, each joined onto SpineAnimPath.
    /// </summary>
    public const string SpineAnimPath = "Prefabs/SpineAnim/";
    public const string SpineSymbol = SpineAnimPath+"spine_symbol";
    public const string SpineLoading = SpineAnimPath + "spine_loading";
    public const string SpineJellyBear = SpineAnimPath + "jellybear";
    public const string SpineImageGroup = SpineAnimPath + "SpineImageGroup";
    
    // ------------------------------  ui prefab ------------    
    public const string UIPath = "Prefabs/UI/";
    /// <summary>
    /// UICanvasTransition resolves to Prefabs/UI/CanvasTransition.
    /// </summary>
    public const string UICanvasTransition = UIPath + "CanvasTransition";
    // ------------------------------ sound path ------------
    private const string SoundPath = "Sound/";
    /// <summary>
    /// SoundPath is private, so outside code reaches the sound files only through the constants
    /// built on it, such as BGMMenu, which resolves to Sound/music_menu.
    /// </summary>
    public const string BGMMenu = SoundPath + "music_menu";
    public const string BGMGame = SoundPath + "music_gaming";
    public const string SoundButtonClick = SoundPath + "sound_button_clicked";
    public const string SoundRoad = SoundPath + "sound_road";
    public const string SoundCreate = SoundPath + "sound_create";

    /// <summary>
    /// Spoken word clips use word_ file names, while cues such as SoundReadyGo and SoundDialogOut
    /// use sound_. Several praise words here have no matching word sprite above.
    /// </summary>
    public const string SoundAmazing = SoundPath + "word_amazing";
    public const string Sound_Good = SoundPath + "word_good";
    public const string Sound_VeryGood = SoundPath + "word_verygood";
    public const string Sound_Well = SoundPath + "word_well";
    public const string Sound_Cool = SoundPath + "word_cool";
    public const string Sound_Wonderful = SoundPath + "word_wonderful";
    public const string Sound_Shuffling = SoundPath + "word_shuffling";
    public const string SoundExcited = SoundPath + "word_exciting";
    public const string SoundMissionCompleted = SoundPath + "word_missioncompleted";
    public const string SoundIncredible = SoundPath + "word_incredible";
    public const string SoundReadyGo = SoundPath + "sound_readygo";
    public const string SoundDialogOut = SoundPath + "sound_dialog_out";
   
    public const string SoundSwitch = SoundPath + "sound_switch";
    public const string SoundNoSwap = SoundPath + "sound_no_swap";
    public const string SoundCollect = SoundPath + "sound_collect";
    public const string Sound_ClearBear = SoundPath + "sound_clear_bear";
    public const string Sound_ClearCollectable = SoundPath + "sound_clear_collectable";
    public const string SoundBuyMagic = SoundPath + "sound_buy_magic";

    public const string SoundClearChocolate = SoundPath + "sound_clear_chocolate";
    public const string SoundClearChocolate2 = SoundPath + "sound_clear_chocolate2";
    public const string SoundClearEgg = SoundPath + "sound_clear_egg";
    public const string SoundClearCat = SoundPath + "sound_clear_fruit";
    public const string SoundClearLock = SoundPath + "sound_clear_lock";
    public const string SoundClearCoconut = SoundPath + "sound_clear_move_stone";
    public const string SoundClearOil = SoundPath + "sound_clear_oil";
    public const string SoundClearOil2 = SoundPath + "sound_clear_oil2";
    public const string SoundClearStone = SoundPath + "sound_clear_stone";
    /// <summary>
    /// SoundComboPrefix is a prefix and needs a suffix before it names a file.
    /// </summary>
    public const string SoundComboPrefix = SoundPath+"sound_combo";
    public const string SoundToolLine = SoundPath + "sound_tool_line";
    public const string SoundToolSameSame = SoundPath + "sound_tool_samesame";
    public const string SoundToolBomb = SoundPath + "sound_tool_bomb1";
	public const string SoundToolBombLine = SoundPath + "sound_tool_bomb_line";
	/// <summary>
	/// SoundFailed and SoundSuccess resolve to music_ files even though their names start with
	/// Sound.
	/// </summary>
	public const string SoundFailed = SoundPath + "music_fail";
	public const string SoundSuccess = SoundPath + "music_succ";
    public const string SoundItemBirdfly = SoundPath + "sound_item_birdfly";
    public const string SoundItemFirefly = SoundPath + "sound_item_firefly";
    public const string SoundRainbowTrailFly = SoundPath + "sound_rainbow_fly";
    public const string SoundMagicBombFly = SoundPath + "sound_magic_bomb_fly";
    public const string SoundMagicHammer = SoundPath + "sound_magic_hammer";
    public const string SoundMagicSame = SoundPath + "sound_magic_same";
    public const string SoundToolSameBlast = SoundPath + "sound_tool_same_blast_2";

    /// <summary>
    /// Prop identifiers are plain strings with no folder, and each of the seven values is distinct.
    /// </summary>
    public const string PROP_HAMMER = "prop_hammer";
    public const string PROP_BOMB = "prop_bomb";
    public const string PROP_SAME = "prop_same";
    public const string PROP_PRE_COLROW = "prop_pre_colrow";
    public const string PROP_PRE_BOMB = "prop_pre_bomb";
    public const string PROP_PRE_SAME = "prop_pre_same";
    public const string PROP_FIVE_MOVE = "prop_five_move";

    /// <summary>
    /// The seven video-use keys are all distinct, so each one identifies a single place where a
    /// video can be used.
    /// </summary>
    public const string USE_VIDEO_MAIN = "video_main";//goto getmore play use video not buy
    public const string USE_VIDEO_STORE = "video_store";//buy with video (store)
    public const string USE_VIDEO_BUY_PRE_ITEM = "video_buy_pre_item";//video buy pre item
    public const string USE_VIDEO_BUY_PROP = "video_buy_prop";//video buy prop
    public const string USE_VIDEO_OUTMOVE = "video_outmove";//out of move buy moves
    public const string USE_VIDEO_WIN = "video_win";//video after win
    public const string USE_VIDEO_LOSE = "video_lose";//video after lose more moves

    /// <summary>
    /// Maps special cookie, chocolate and butterfly types to sprite paths by appending an integer
    /// to a prefix. C# converts the integer to text, so Cookie3BombBreaker maps to
    /// Textures/symbol/bomb2. Cookie suffixes run 0 to 5 and butterfly suffixes 1 to 6. Reading an
    /// unlisted type, such as plain Cookie1, through the indexer throws KeyNotFoundException, so
    /// other types need TryGetValue or ContainsKey. The field is public and static, so one shared
    /// instance is seen by all callers.
    /// </summary>
    public static Dictionary<ItemType, string> TypeResourcePathDict = new Dictionary<ItemType, string>
    {
         {ItemType.Cookie1BombBreaker, CookieBombBreakerPrefix + 0},
         {ItemType.Cookie2BombBreaker, CookieBombBreakerPrefix + 1},
         {ItemType.Cookie3BombBreaker, CookieBombBreakerPrefix + 2},
         {ItemType.Cookie4BombBreaker, CookieBombBreakerPrefix + 3},
         {ItemType.Cookie5BombBreaker, CookieBombBreakerPrefix + 4},
         {ItemType.Cookie6BombBreaker, CookieBombBreakerPrefix + 5},

         {ItemType.Cookie1RowBreaker, CookieRowBreakerPrefix + 0},
         {ItemType.Cookie1ColumnBreaker, CookieColumnBreakerPrefix + 0},

         {ItemType.Cookie2RowBreaker, CookieRowBreakerPrefix + 1},
         {ItemType.Cookie2ColumnBreaker, CookieColumnBreakerPrefix + 1},

         {ItemType.Cookie3RowBreaker, CookieRowBreakerPrefix + 2},
         {ItemType.Cookie3ColumnBreaker, CookieColumnBreakerPrefix + 2},

         {ItemType.Cookie4RowBreaker, CookieRowBreakerPrefix + 3},
         {ItemType.Cookie4ColumnBreaker, CookieColumnBreakerPrefix + 3},

         {ItemType.Cookie5RowBreaker, CookieRowBreakerPrefix + 4},
         {ItemType.Cookie5ColumnBreaker, CookieColumnBreakerPrefix + 4},

         {ItemType.Cookie6RowBreaker, CookieRowBreakerPrefix + 5},
         {ItemType.Cookie6ColumnBreaker, CookieColumnBreakerPrefix + 5},
         
         {ItemType.Chocolate, chocolatePrefix + 1},

         {ItemType.Butterfly1, ButterflySpritePrefix + 1},
         {ItemType.Butterfly2, ButterflySpritePrefix + 2},
         {ItemType.Butterfly3, ButterflySpritePrefix + 3},
         {ItemType.Butterfly4, ButterflySpritePrefix + 4},
         {ItemType.Butterfly5, ButterflySpritePrefix + 5},
         {ItemType.Butterfly6, ButterflySpritePrefix + 6},
    };

    /// <summary>
    /// Maps types to a prefix rather than a full path. All six butterfly types share
    /// butterflyPrefix, so whoever reads the entry must pick the specific file. HardStone maps to
    /// the HardStone constant itself.
    /// </summary>
    public static Dictionary<ItemType, string> typePrefixDict = new Dictionary<ItemType, string>
    {
        {ItemType.Timebomb,timebombPrefix},
        {ItemType.Chocolate,chocolatePrefix},
        {ItemType.HardStone,HardStone},
        {ItemType.Butterfly1,butterflyPrefix},
        {ItemType.Butterfly2,butterflyPrefix},
        {ItemType.Butterfly3,butterflyPrefix},
        {ItemType.Butterfly4,butterflyPrefix},
        {ItemType.Butterfly5,butterflyPrefix},
        {ItemType.Butterfly6,butterflyPrefix}
    };
	
	/// <summary>
	/// Maps string keys to item types. Each radio_color_n key gives Cookie number n+1, so
	/// radio_color_2 gives Cookie3. radio_tool_3 maps to ItemType.None, so a lookup with that key
	/// succeeds but yields None. A key missing from the table throws KeyNotFoundException when read
	/// through the indexer.
	/// </summary>
	public static Dictionary<string, ItemType> ratioConfigItemTypeDict = new Dictionary<string,ItemType>(){
		{"radio_color_0", ItemType.Cookie1},
		{"radio_move_stone_1", ItemType.Coconut1Layer},
		{"radio_fruit_12", ItemType.Cat1},
		
		{"radio_color_1", ItemType.Cookie2},
		{"radio_tool_1", ItemType.Cookie1RowBreaker},
		{"radio_fruit_13", ItemType.Cat2},
		
		{"radio_color_2", ItemType.Cookie3},
		{"radio_tool_11", ItemType.EggRandom},
		
		{"radio_color_3", ItemType.Cookie4},
		{"radio_tool_2", ItemType.Cookie1ColumnBreaker},
		{"radio_tool_3", ItemType.None},
		
		{"radio_color_4", ItemType.Cookie5},
		{"radio_tool_4", ItemType.Cookie3BombBreaker},
		
		{"radio_color_5", ItemType.Cookie6}
	};

    /// <summary>
    /// The six plain cookie types in order, so index i holds Cookie number i+1. This matches the
    /// 0-to-5 suffixes of the cookie prefab paths, so index 0 pairs with Cookie1 and
    /// Prefabs/Cookies/f0.
    /// </summary>
    public static List<ItemType> cookieTypeList = new List<ItemType>()
    {
        ItemType.Cookie1,
        ItemType.Cookie2,
        ItemType.Cookie3,
        ItemType.Cookie4,
        ItemType.Cookie5,
        ItemType.Cookie6,
    };

    /// <summary>
    /// The butterfly types in order, so index i holds Butterfly number i+1. This matches butterfly
    /// prefab suffix i and TypeResourcePathDict sprite suffix i+1.
    /// </summary>
    public static List<ItemType> butterflyTypeList = new List<ItemType>()
    {
        ItemType.Butterfly1,
        ItemType.Butterfly2,
        ItemType.Butterfly3,
        ItemType.Butterfly4,
        ItemType.Butterfly5,
        ItemType.Butterfly6,
    };

    /// <summary>
    /// Six ascending integers, from 0 for tile to 5 for lock. No two layers share a value, so they
    /// always compare in this fixed order.
    /// </summary>
    public const int orderTIle = 0;
    public const int orderBear = 1;
    public const int orderJelly = 2;
    public const int orderItem = 3;
    public const int orderOil = 4;
    public const int orderLock = 5;

    /// <summary>
    /// Returns the lower-case constant of the same name. C# is case-sensitive, so the method and
    /// the field can share a spelling that differs only in the first letter.
    /// </summary>
    public static string Cookie1ColumnBreaker()
    {
        return cookie1ColumnBreaker;
    }

    public static string Cookie1RowBreaker()
    {
        return cookie1RowBreaker;
    }

    /// <summary>
    /// Returns cookie2BombBreaker, Prefabs/Cookies/bomb1. The suffix is one less than the cookie
    /// number, as in every accessor here.
    /// </summary>
    public static string Cookie2BombBreaker()
    {
        return cookie2BombBreaker;
    }

    public static string Cookie2ColumnBreaker()
    {
        return cookie2ColumnBreaker;
    }

    public static string Cookie2RowBreaker()
    {
        return cookie2RowBreaker;
    }

    public static string Cookie3ColumnBreaker()
    {
        return cookie3ColumnBreaker;
    }

    public static string Cookie3RowBreaker()
    {
        return cookie3RowBreaker;
    }

    public static string Cookie4ColumnBreaker()
    {
        return cookie4ColumnBreaker;
    }

    public static string Cookie4RowBreaker()
    {
        return cookie4RowBreaker;
    }

    public static string Cookie5ColumnBreaker()
    {
        return cookie5ColumnBreaker;
    }

    public static string Cookie5RowBreaker()
    {
        return cookie5RowBreaker;
    }

    /// <summary>
    /// Returns Prefabs/Cookies/bomb5, the bomb prefab for the sixth cookie.
    /// </summary>
    public static string Cookie6BombBreaker()
    {
        return cookie6BombBreaker;
    }

    public static string Cookie6ColumnBreaker()
    {
        return cookie6ColumnBreaker;
    }

    public static string Cookie6RowBreaker()
    {
        return cookie6RowBreaker;
    }

    /// <summary>
    /// Returns rainbow, the Prefabs/Cookies/same prefab path.
    /// </summary>
    public static string CookieRainbow()
    {
        return rainbow;
    }
}
