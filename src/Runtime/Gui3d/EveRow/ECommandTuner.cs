// The presses the tuner's repeat (co_Increment / co_Decrement) follows.
public enum ECommandTuner
{
    MouseDownMinus,
    MouseDownPlus,
    MouseUpMinus,
    MouseUpPlus
}
