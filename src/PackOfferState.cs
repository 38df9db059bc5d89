/*
 * Value type recording an offer's state, three timestamps and a counter.
 */
using System;

public struct PackOfferState
{
    public EOfferState state;
    public DateTime StartWaitingTime;
    public DateTime StartShowTime;
    public DateTime StartWaitingRepeatTime;
    public int CounterBeforeStart;
}
