// What UMPJalrovex raises for each event of the media player (prepared, playing, error, ...).
public delegate void UMPJalrovexEvent();
