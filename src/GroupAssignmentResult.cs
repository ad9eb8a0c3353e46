/*
 * Carries one split as read-only groups, each a read-only list of names.
 */
namespace SuS.Zufall.Models;

public sealed class GroupAssignmentResult
{
    public required IReadOnlyList<IReadOnlyList<string>> Groups { get; init; }
}
