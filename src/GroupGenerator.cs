/*
 * Splits student names into a fixed number of near-equal groups so that no two students named in
 * an exclusion pair share a group. TryGenerate builds group sizes and a two-way conflict set per
 * student once, then runs up to maxAttempts randomized depth-first searches that place students
 * one at a time and undo placements at dead ends. It returns null when every attempt fails.
 */
using SuS.Zufall.Models;

namespace SuS.Zufall.Services;

public sealed class GroupGenerator
{
    private readonly Random _random = new();

    public GroupAssignmentResult? TryGenerate(
        IReadOnlyList<string> students,
        IReadOnlyList<(string First, string Second)> exclusions,
        int groupCount,
        int maxAttempts = 200)
    {
        int[] targetCapacities = BuildTargetCapacities(students.Count, groupCount);
        // Names match case-insensitively; if two names collide, the later index wins.
        var nameToIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < students.Count; i++)
        {
            nameToIndex[students[i]] = i;
        }

        IReadOnlyList<HashSet<int>> conflicts = BuildConflicts(students.Count, exclusions, nameToIndex);

        for (int attempt = 0; attempt < maxAttempts; attempt++)
        {
            var groups = Enumerable.Range(0, groupCount).Select(_ => new List<int>()).ToArray();
            // Students with the most conflicts are placed first, so clashes surface early; random
            // tie-breaks vary the result between attempts.
            int[] order = BuildStudentOrder(students.Count, conflicts);

            if (Backtrack(0, order, groups, targetCapacities, conflicts))
            {
                return new GroupAssignmentResult
                {
                    Groups = groups
                        .Select(group => group.Select(i => students[i]).ToList())
                        .ToList()
                };
            }
        }

        return null;
    }

    private int[] BuildStudentOrder(int studentCount, IReadOnlyList<HashSet<int>> conflicts)
    {
        return Enumerable
            .Range(0, studentCount)
            .OrderByDescending(i => conflicts[i].Count)
            .ThenBy(_ => _random.Next())
            .ToArray();
    }

    private bool Backtrack(
        int position,
        IReadOnlyList<int> order,
        IReadOnlyList<List<int>> groups,
        IReadOnlyList<int> capacities,
        IReadOnlyList<HashSet<int>> conflicts)
    {
        // Every student has been placed, so the groups as they stand are a full answer.
        if (position >= order.Count)
        {
            return true;
        }

        int student = order[position];

        // Candidates are groups with room left and no excluded member, tried in random order;
        // ToList fixes the candidate list before the loop changes the groups.
        foreach (int groupIndex in Enumerable
                     .Range(0, groups.Count)
                     .Where(g => groups[g].Count < capacities[g])
                     .Where(g => CanPlace(student, groups[g], conflicts))
                     .OrderBy(_ => _random.Next())
                     .ToList())
        {
            groups[groupIndex].Add(student);
            if (Backtrack(position + 1, order, groups, capacities, conflicts))
            {
                return true;
            }

            // The student was appended last, so removing the final element restores the group
            // before the next candidate.
            groups[groupIndex].RemoveAt(groups[groupIndex].Count - 1);
        }

        return false;
    }

    private static bool CanPlace(int student, IReadOnlyList<int> targetGroup, IReadOnlyList<HashSet<int>> conflicts)
    {
        foreach (int member in targetGroup)
        {
            if (conflicts[student].Contains(member))
            {
                return false;
            }
        }

        return true;
    }

    private static int[] BuildTargetCapacities(int studentCount, int groupCount)
    {
        // Example: 10 students in 3 groups gives base 3, remainder 1, capacities 4, 3, 3. A
        // groupCount of zero throws DivideByZeroException here.
        int baseSize = studentCount / groupCount;
        int remainder = studentCount % groupCount;

        var capacities = new int[groupCount];
        for (int i = 0; i < groupCount; i++)
        {
            capacities[i] = i < remainder ? baseSize + 1 : baseSize;
        }

        return capacities;
    }

    private static IReadOnlyList<HashSet<int>> BuildConflicts(
        int studentCount,
        IReadOnlyList<(string First, string Second)> exclusions,
        IReadOnlyDictionary<string, int> nameToIndex)
    {
        var conflicts = Enumerable.Range(0, studentCount).Select(_ => new HashSet<int>()).ToArray();

        foreach ((string first, string second) in exclusions)
        {
            // Each exclusion name must appear among the students, otherwise the indexer throws
            // KeyNotFoundException.
            int firstIndex = nameToIndex[first];
            int secondIndex = nameToIndex[second];

            // Recording both directions lets CanPlace check only the placed student's own set.
            conflicts[firstIndex].Add(secondIndex);
            conflicts[secondIndex].Add(firstIndex);
        }

        return conflicts;
    }
}
