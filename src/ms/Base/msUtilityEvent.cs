// raised when the edit mode changes
public delegate void msUtilityEvent(EEditMode mode);
