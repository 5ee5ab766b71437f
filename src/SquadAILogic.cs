using System.Linq;

/// <summary>
/// Chooses where an AI squad goes, after its behaviour: a random point, kept until reached, or the
/// behaviour's target point.
/// </summary>
public class SquadAILogic
{
    private readonly Squad _squad;
    private MapPoint _target;

    public SquadAILogic(Squad squad)
    {
        _squad = squad;
    }

    public void Load(SquadAILogicData data)
    {
        _target = MapCore.Map.GetPoint(data.Target);
    }

    public SquadAILogicData Save()
    {
        return new SquadAILogicData { Target = _target != null ? _target.Index : 0 };
    }

    public MapPoint GetTarget()
    {
        if (_squad.SquadBehaviour.Behaviour == SquadBehaviour.Target)
        {
            _target = MapCore.Map.MapPoints.FirstOrDefault(x => x.SysName == _squad.SquadBehaviour.Target);
        }
        else if (_target == null || _target == _squad.CurrentPoint)
        {
            _target = _squad.GenerateRandomDestination();
        }
        return _target;
    }
}
