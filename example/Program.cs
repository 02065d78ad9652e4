using UnityEngine;

/// <summary>
/// Starts the playground as Unity would load its scene, then plays a short scripted session through
/// the engine stand-in's input and frames, printing what the game's own state shows after each step.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.NewWorld();
        Playground p = Playground.Build();
        Rigidbody player = p.Player.GetComponent<Rigidbody>();
        TetherManager tether = TetherManager.Instance;

        Input.SetAxis("Vertical", 1f);
        Engine.Run(0.2f);
        Input.SetAxis("Vertical", 0f);
        System.Console.WriteLine($"walk:    velocity {player.velocity}, moving {p.Player.GetComponent<PlayerMovement>().isMoving}");
        Engine.Run(0.2f);
        System.Console.WriteLine($"stop:    velocity {player.velocity}");

        player.velocity = Vector3.zero;
        Input.SetKey(KeyCode.Space, true);
        Engine.Frame();
        Input.SetKey(KeyCode.Space, false);
        System.Console.WriteLine($"jump:    velocity {player.velocity}, jumping {p.Player.GetComponent<PlayerJump>().Jumping}");
        player.velocity = Vector3.zero;
        Engine.Frame();

        Input.SetKey(KeyCode.LeftShift, true);
        Engine.Run(0.06f);
        Input.SetKey(KeyCode.LeftShift, false);
        System.Console.WriteLine($"dash:    velocity {player.velocity}, dashing {p.Player.GetComponent<PlayerDash>().Dashing}");
        player.velocity = Vector3.zero;

        p.SphereBounce.transform.position = new Vector3(0, 0.5f, 4);
        Engine.Frame();
        System.Console.WriteLine($"aim:     {p.SphereBounce.name} shows {p.SphereBounce.GetComponent<MeshRenderer>().materials.Length} materials");
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.Frame();
        System.Console.WriteLine($"tether:  attached to {tether.AttachedObject.name}, {tether.Sections.Length} sections, line of {p.Tether.GetComponent<LineRenderer>().positionCount} points");

        p.SphereBounce.transform.position = p.Goal.transform.position;
        Playground.Trigger(p.Goal, p.SphereBounce);
        Engine.Run(2f);
        System.Console.WriteLine($"goal:    progress {p.ProgressText.text}, attached {tether.IsAttached}, obstacle left {p.Obstacle != null}");

        p.SphereStatic.transform.position = new Vector3(0, 0.5f, 2);
        Input.SetMouseButton(1, true);
        Engine.Run(0.5f);
        float charge = p.Player.GetComponent<PlayerKick>().KickForce;
        Input.SetMouseButton(1, false);
        Engine.Frame();
        System.Console.WriteLine($"kick:    charge {charge:F0}, sphere velocity {p.SphereStatic.GetComponent<Rigidbody>().velocity}");

        p.Player.transform.position = new Vector3(15, 0, 15);
        Input.SetKey(KeyCode.T, true);
        Engine.Run(0.3f);
        Input.SetKey(KeyCode.T, false);
        Engine.Run(2f);
        System.Console.WriteLine($"respawn: player at {p.Player.transform.position}, respawning {RespawnManager.Instance.respawning}");
    }
}
