using System.Xml.Serialization;

public class SquadBehaviourSuggestion
{
    /// <summary>
    /// The AI behaviour of a squad and its target point's system name.
    /// </summary>
    public class SquadBehaviourDefinition
    {
        [XmlAttribute]
        public SquadBehaviour Behaviour { get; set; }

        [XmlAttribute]
        public string Target { get; set; }
    }
}
