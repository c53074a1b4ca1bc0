// Which of the shutter row's buttons shows selected: close (left), stop (center), open (right).
public enum EShutterState
{
    left,
    center,
    right,
    unknown
}
