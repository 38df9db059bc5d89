/*
 * Rank with a rating range and a test of whether a score falls inside it.
 */
using System;

[Serializable]
public class RankItem
{
    public int id = -1;
    public int ratingFrom = -1;
    public int ratingToNextRank = -1;
    public int ordinalNumber = -1;

    public RankItem()
    {
    }

    public bool CorrectWithPoints(int points)
    {
        // The range includes its start and excludes its end: from 100 with 50 to the next rank
        // covers 100 to 149.
        return points >= this.ratingFrom && points < this.ratingFrom + this.ratingToNextRank;
    }
}
