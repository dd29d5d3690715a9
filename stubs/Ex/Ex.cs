// Stand-in for the namespace Ex (a helper library the project imported). src/ only imports it (EndTitle)
// and calls nothing from it; this one empty type makes the namespace exist.
namespace Ex
{
	public static class ExNamespace
	{
	}
}
