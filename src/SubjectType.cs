/// <summary>
/// The four subjects. Their values index LevelPanel.subjects and set the order in which subjects
/// unlock.
/// </summary>
public enum SubjectType
{
    ANIMAL = 0,
    DRESS = 1,
    FRUITS = 2,
    FURNITURE = 3,
}
