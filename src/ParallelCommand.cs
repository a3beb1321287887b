/*
 * Groups several commands into one history entry. Execute, ReDo and UnDo run every child in
 * insertion order, and Clear clears each child before emptying the list.
 */
using System.Collections.Generic;

/// <summary>
/// 复合命令角色：ConcreteCommand(模拟多个具体的命令)
/// </summary>
public class ParallelCommand : IMyCommand {
    public List<IMyCommand> commands = new List<IMyCommand>();
    public void AddCommand(IMyCommand cmd)
    {
        // Adding the same instance twice is ignored, so each child runs once per step.
        if (!commands.Contains(cmd))
        {
            commands.Add(cmd);
        }
    }
    public CommandType GetCommandType()
    {
        return CommandType.NULL;
    }
    public void Execute()
    {
        foreach (IMyCommand cmd in commands)
        {
            cmd.Execute();
        }
    }
    public void ReDo()
    {
        this.Execute();
    }
    public void UnDo()
    {
        foreach(IMyCommand cmd in commands)
        {
            cmd.UnDo();
        }
    }
    public void SetNewValueSafe(){}
    public void Clear()
    {
        foreach (IMyCommand cmd in commands)
        {
            cmd.Clear();
        }
        commands.Clear();
    }
    public bool Valid()
    {
        // Walks backwards so RemoveAt does not shift indices that are still to be checked. The
        // group counts as valid only if at least one valid child remains.
        for (int i = commands.Count - 1; i >= 0; i--)
        {
            if (!commands[i].Valid())
            {
                commands.RemoveAt(i);
            }
        }
        return commands.Count > 0 ? true : false;
    }
}
