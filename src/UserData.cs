/*
 * Serializable player save. It holds the current mode, level and subject, progress for the four
 * subjects, and the endless unlock state. UpdateSubject records a level result: it unlocks the
 * next level, keeps the best star count per level, opens the next subject, and unlocks endless.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserData
{
    public PlayMode mode { get; set; }
    public int levId;
    public SubjectType subType { get; set; }
    public List<Subject> subjects { get; set; }

    public int endlessState;

    public UserData()
    {
        this.mode = PlayMode.LEVEL;
        this.subType = SubjectType.ANIMAL;
        // Levels are 1-based, so a new save starts on level 1.
        this.levId = 1;
        this.subjects = new List<Subject>();
        this.subjects.Add(new Subject { type = SubjectType.ANIMAL });
        this.subjects.Add(new Subject { type = SubjectType.DRESS });
        this.subjects.Add(new Subject { type = SubjectType.FRUITS });
        this.subjects.Add(new Subject { type = SubjectType.FURNITURE });

    }

    public void UpdateSubject(SubjectType type, int levId, int star)
    {
        var subject = this.subjects.Find((Subject p) => { return p.type == type; });
        if (subject != null)
        {
            // With maxLevel 3, clearing level 3 with 2 stars raises it to 4, while replaying level
            // 2 does not; it never goes past 12.
            if (star > 0 && subject.maxLevel == levId && levId < 12)
                subject.maxLevel += 1;
            // Keeps the best result, so a lower replay score is ignored.
            if (star > subject.stars[levId - 1])
                subject.stars[levId - 1] = star;

            // Four stars on level 12 opens the next subject; FURNITURE is last and has no next
            // subject.
            if (levId == 12 && star == 4 && type < SubjectType.FURNITURE)
            {
                var nextType = (SubjectType)((int)type + 1);
                var subject2 = this.subjects.Find((Subject p) => { return p.type == nextType; });
                if (subject2 != null)
                {
                    // Max keeps any progress already beyond level 1.
                    subject2.maxLevel = Math.Max(subject2.maxLevel, 1);
                }
            }

            if (levId == 12 && star > 0)
            {
                if (endlessState == 0)
                {
                    endlessState = 1;
                }
            }
        }
    }
}
