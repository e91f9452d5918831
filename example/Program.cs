// Placeholder start of the game host; the lead replaces it.
class Program
{
    static void Main() {}
}
