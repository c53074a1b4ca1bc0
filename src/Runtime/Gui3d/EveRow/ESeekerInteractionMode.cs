// How the seeker's arrows act: held to play and released to stop (Normal), or a tap picks the
// arrow's value (Selection, as a timer or a recorded scenario stores it).
public enum ESeekerInteractionMode
{
    Normal,
    Selection
}
