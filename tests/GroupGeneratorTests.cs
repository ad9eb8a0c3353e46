/*
 * Checks TryGenerate on a 23-name roster for group sizes, each name placed exactly once,
 * case-insensitive exclusion matching and a null result when no split exists; AssertApart is the
 * shared separation check.
 */
using SuS.Zufall.Services;

namespace SuS.Zufall.Tests;

public sealed class GroupGeneratorTests
{
    private static readonly string[] Students = Enumerable.Range(1, 23).Select(i => $"S{i}").ToArray();

    [Fact]
    public void SplitsIntoBalancedGroupsKeepingExcludedPairsApart()
    {
        var exclusions = new[] { ("S1", "S2"), ("S1", "S3"), ("S2", "S3"), ("S4", "S5") };

        var result = new GroupGenerator().TryGenerate(Students, exclusions, 5);

        Assert.NotNull(result);
        // Five groups of 23 names must be as even as possible, largest first: 23 = 5 + 5 + 5 + 4 +
        // 4.
        Assert.Equal(new[] { 5, 5, 5, 4, 4 }, result.Groups.Select(g => g.Count));
        Assert.Equal(Students.Order(), result.Groups.SelectMany(g => g).Order());
        AssertApart(result.Groups, exclusions);
    }

    [Fact]
    public void MatchesExclusionNamesIgnoringCase()
    {
        // Two groups of two: were the pair not recognised, a third of all splits would join it.
        var students = new[] { "Anna", "Ben", "Cem", "Dora" };
        var exclusions = new[] { ("anna", "BEN") };

        // The runs repeat because splits vary between calls, and a single pass could keep the pair
        // apart by chance.
        for (int run = 0; run < 20; run++)
        {
            var result = new GroupGenerator().TryGenerate(students, exclusions, 2);

            Assert.NotNull(result);
            AssertApart(result.Groups, new[] { ("Anna", "Ben") });
        }
    }

    [Fact]
    public void ReturnsNullWhenNoSplitKeepsEveryPairApart()
    {
        var students = new[] { "Anna", "Ben", "Cem" };
        // Three names that all exclude each other cannot fit into two groups, since one group must
        // hold two of them.
        var exclusions = new[] { ("Anna", "Ben"), ("Anna", "Cem"), ("Ben", "Cem") };

        Assert.Null(new GroupGenerator().TryGenerate(students, exclusions, 2));
    }

    private static void AssertApart(IReadOnlyList<IReadOnlyList<string>> groups, IEnumerable<(string First, string Second)> exclusions)
    {
        foreach ((string first, string second) in exclusions)
        {
            Assert.DoesNotContain(groups, g => g.Contains(first) && g.Contains(second));
        }
    }
}
