// When the lock asks for its password: on every change, only to lock (on), only to unlock (off).
public enum ELockRequestPasswordMode
{
    Always,
    Activation,
    Deactivation
}
