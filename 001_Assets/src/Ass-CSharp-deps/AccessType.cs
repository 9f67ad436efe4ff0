/// <summary>
/// Who may enter a room; Disabled rooms can't be entered.
/// </summary>
public enum AccessType
{
    Disabled = 0,
    Full = 1,
    FreeForall = 2,
    FriendsOnly = 3,
    ApprovedOnly = 4
}

/// <summary>
/// A member's role in a room; below Normal the member is not admitted.
/// </summary>
public enum MemberRole
{
    Invalid = -3,
    Blocked = -2,
    Request = -1,
    Normal = 0,
    Admin = 1,
    Owner = 2
}
