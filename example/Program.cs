/*
 * Asks GroupGenerator to split seven names into three groups while keeping two excluded pairs
 * apart, then prints the groups numbered from one.
 */
using SuS.Zufall.Services;

string[] students = ["Anna", "Ben", "Cem", "Dora", "Emil", "Fatma", "Greta"];
(string, string)[] exclusions = [("Anna", "Ben"), ("Cem", "Dora")];

var result = new GroupGenerator().TryGenerate(students, exclusions, 3);
// A null result means no split was found.
if (result is null)
{
    Console.WriteLine("No split keeps every excluded pair apart.");
    return;
}

for (int i = 0; i < result.Groups.Count; i++)
{
    Console.WriteLine($"Group {i + 1}: {string.Join(", ", result.Groups[i])}");
}
