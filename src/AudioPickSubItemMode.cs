/// <summary>
/// Modes for choosing which sub-items of an audio item play: random, in sequence, or several at
/// once.
/// </summary>
public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst,
    RandomNotSameTwiceOddsEvens
}
