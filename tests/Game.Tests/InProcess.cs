namespace Game.Tests;

/// <summary>
/// Tests that call the game's classes in this process share its statics (singletons, saved data),
/// so they run one at a time, with a save folder of their own.
/// </summary>
[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection : ICollectionFixture<InProcessFixture>
{
}

public class InProcessFixture
{
    public InProcessFixture()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("game-tests-").FullName);
    }
}
