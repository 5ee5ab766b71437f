/*
 * Shows a squad's emblem. Initialize keeps the squad, copies its name and sets the sprite to
 * "icon-player-squad-" plus the lowercased name. The copied name does not follow later renames.
 */
using UnityEngine;

/// <summary>
/// A squad's emblem.
/// </summary>
public class SquadIcon : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UISprite _sprite;

    #endregion

    #region properties

    public UISprite Sprite
    {
        get { return _sprite; }
    }

    public Squad Squad { get; private set; }

    public SquadName SquadName { get; private set; }

    #endregion

    #region methods

    public void Initialize(Squad squad)
    {
        Squad = squad;
        SquadName = squad.SquadName;
        _sprite.spriteName = "icon-player-squad-" + squad.SquadName.ToString().ToLower();
    }

    #endregion
}
