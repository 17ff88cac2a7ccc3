/// <summary>
/// 2D sound effects, each with a clip in SoundEffectMgr.
/// </summary>
public enum SEType
{
    Button,
    TITLE_DESIDE,
    RESULT_BAN,
    RESULT_BOMB,
    RESULT_BOMB_BIG,
    RESULT_SHURYUU,
    RESULT_GOGOGO,
    RESULT_CLAP,
    RESULT_PLANE,
    RESULT_HITBOX
}
