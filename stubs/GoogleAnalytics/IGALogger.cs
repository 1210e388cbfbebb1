// Stand-in for a Google Analytics plugin's IGALogger: the logger interface (nothing here logs through it).
/// <summary>Receives the analytics plugin's log lines.</summary>
public interface IGALogger
{
}
