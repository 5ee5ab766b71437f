// The encyclopaedia's namespace: Squad.cs imports it, and nothing of it is used by this part of the game.
namespace Assets.Scripts.Encyclopaedia
{
}
