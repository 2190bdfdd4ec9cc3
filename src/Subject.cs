/*
 * Serializable progress for one subject: the highest unlocked level, starting at 0, and the stars
 * for each of 12 levels.
 */
using System;

[Serializable]
public class Subject
{
    public SubjectType type;
    public int maxLevel;
    public int[] stars;

    public Subject()
    {
        this.maxLevel = 0;
        this.stars = new int[12];
    }
}
