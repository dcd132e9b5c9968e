// Stand-in for the settings asset of the car-physics package that the race scenes use: only the
// steering choice that the menu sets and a race reads.
public class RCC_Settings
{
    public static RCC_Settings Instance = new RCC_Settings();

    public bool useAccelerometerForSteering;
}
