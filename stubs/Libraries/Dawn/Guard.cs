// Replacement for the Dawn.Guard library (not served by any registry), written from the project's calls:
// the project only names Dawn.Guard (`using Guard = Dawn.Guard;`, `using Dawn;`) and calls none of its members.
namespace Dawn
{
    public static class Guard
    {
    }
}
