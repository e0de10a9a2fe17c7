using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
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

    public void Dispose()
    {
        Console.SetOut(_console);
        if (Directory.Exists(Data))
        {
            Directory.Delete(Data, true);
        }
    }
}
