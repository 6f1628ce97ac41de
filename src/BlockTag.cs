/// <summary>
/// Block tag.
/// 
/// Track block mandatory components.
/// BlockTag.cs - To define the block
/// </summary>
using UnityEngine;

public class BlockTag : MonoBehaviour 
{
    /// <summary>
    /// Explicit values keep stored integers mapped to the same members if the list is reordered.
    /// </summary>
    public enum Environment
    {
        None    = 0,
        Mud     = 1,
        Stone   = 2,
        Concrete = 3,
        Water   = 4,
    }

    public enum GameType
    {
        Normal      = 0,
        Start       = 1,
        Finish      = 2,
        Checkpoint  = 3,
        Hazard      = 4,
    }

    public enum BlockCategory
    {
        Curve       = 0,
        Straight    = 1,
        Obstacle    = 2,
    }

	/// <summary>
	/// Starts at -1.
	/// </summary>
	public	int					mChosenRoute		= -1;
	/// <summary>
	/// AI_Route components available for this block.
	/// </summary>
	public 		AI_Route[]			mRoutes;

    public Environment			Env                 = Environment.None;
    public GameType             Type                = GameType.Normal;
    public Vector2				Offset              = Vector2.zero;
    public float				Rotation            = 0.0f;
    public BlockCategory        Category            = BlockCategory.Curve;

    /// <summary>
    /// True for Start, Checkpoint and Finish; false for Normal and Hazard.
    /// </summary>
    public bool IsSpecialGameType
    {
        get
        {
            // Hazard is a game type but is not treated as special here.
            return Type == GameType.Start || Type == GameType.Checkpoint || Type == GameType.Finish;
        }
    }
}
