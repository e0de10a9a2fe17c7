using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using SimpleJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh Static state and scene, with an empty data folder, and reads what
/// the game writes to the console.
/// </summary>
public abstract class Fixture : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Fixture()
    {
        NewRun();
        Console.SetOut(Output);
    }

    /// <summary>
    /// Every static of the game, the stand-ins and the host back to its first value, as in a new
    /// process; the data folder stays.
    /// </summary>
    protected void NewRun()
    {
        var types = typeof(Static).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
        types.AddRange(types.Select(t => t.BaseType).Where(t => t != null && t.IsConstructedGenericType).Distinct().ToList());
        foreach (Type type in types)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null)
            {
                // Reflection runs a type initializer only once; a call from IL runs it again.
                var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.CreateDelegate<Action>()();
            }
        }
        Application.persistentDataPath = Data;
    }

    protected string View;

    protected MainScript Main => (MainScript)UnityEngine.Object.FindObjectOfType(typeof(MainScript));

    protected Rigidbody2D NewestBall => Main._balls.GetChild(Main._balls.childCount - 1).GetComponent<Rigidbody2D>();

    protected Vector3 Goal => Main._post.transform.position;

    /// <summary>
    /// Starts the host on the data folder, with the coins and best score saved first if given.
    /// </summary>
    protected void StartGame(int coins = 0, int best = 0)
    {
        if (coins > 0 || best > 0)
        {
            Static._coin = coins;
            Static._bestScore = best;
            Static.SaveUserData();
            NewRun();
        }
        Host.Start(Data);
        View = Host.Show();
    }

    protected string Do(params string[] actions)
    {
        foreach (string action in actions)
        {
            View = Host.Act(action);
        }
        return View;
    }

    protected void Throw() => Do("touch 400 300", "release 420 320");

    /// <summary>
    /// A throw that goes through the goal after the given contacts; gives the screen as the ball
    /// leaves the bottom sensor, then lets it leave the goal and land.
    /// </summary>
    protected string Score(params string[] before)
    {
        Throw();
        Do(before);
        string scored = Do("enter top", "enter bottom", "exit bottom");
        Do("exit goal", "wait 1", "hit floor", "wait 0.6");
        return scored;
    }

    protected static JSONNode Saved() => JSON.Parse(DGMisc.DecodeBase64(DGCipher.DecryptAES(PlayerPrefs.GetString("UserData", ""))));

    public void Dispose()
    {
        Console.SetOut(_console);
        if (Directory.Exists(Data))
        {
            Directory.Delete(Data, true);
        }
    }
}
