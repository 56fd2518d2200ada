using UnityEngine;
using Xunit;

public class LoaderTests
{
  [Fact]
  public void QualityFromDeviceThenWaitsForTestAndLoadsTheZoo()
  {
    Zoo.NewDevice();
    // 600 MB of memory with a 1280×800 screen gives medium, level 1.
    SystemInfo.systemMemorySize = 600;
    Screen.width = 1280;
    Screen.height = 800;
    Host.LoadScene(0);
    Host.Run(1f);
    string log = Zoo.Log();
    Assert.Contains("QualitySettings.SetQualityLevel(1) medium", log);
    Assert.Contains("QualitySetter: SetQualityLevel(medium)", log);
    Assert.Contains("QualitySetter: LoadLevel(1)", log);
    Assert.NotNull(Object.FindObjectOfType<ParkManager>());
    Assert.Null(Object.FindObjectOfType<QualitySetter>());

    Zoo.Restart(load: false);
    // 300 MB gives low.
    SystemInfo.systemMemorySize = 300;
    Host.LoadScene(0);
    Assert.Contains("SetQualityLevel(low)", Zoo.Log());
  }
}
