/// <summary>
/// 3D sound effects, each with a clip in SoundEffect3DMgr.
/// </summary>
public enum Sound3DType
{
    WoodHit,
    BarrelHit,
    FenceHit,
    PollHit
}
