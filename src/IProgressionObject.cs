/*
 * A component that ProgressionManager tunes with the run's progression (0 at the start, 1 at the
 * top session time).
 */
public interface IProgressionObject
{
    void ApplyProgression(float currentProgression);
}
