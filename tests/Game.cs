// Drives the town scene that example/ builds, through the lines a player types.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>Loads the town and runs its first frame, with the car parked and the neighbour never
    /// peeking unless the design says otherwise.</summary>
    public static Town Load(Action<Town> design = null)
    {
        Town.Load(town =>
        {
            Town.Set(town.Car.GetComponent<MoveTo>(), "MoveSpeed", 0f);
            Town.Set(town.Watcher, "chanceOfPeek", 0f);
            design?.Invoke(town);
        });
        Play("wait");
        return Town.Current;
    }

    public static string Play(string line) => Program.Play(line);

    /// <summary>Presses Start and waits out both help screens.</summary>
    public static void Begin()
    {
        Play("start");
        Play("80 wait");
    }

    public static Mail[] Letters() => UnityEngine.Object.FindObjectsOfType<Mail>().Where(mail => mail.transform.parent == null).ToArray();

    /// <summary>Walks from the start to the front of a mailbox.</summary>
    public static void WalkTo(Mailbox box)
    {
        Play((int)(box.transform.position.z / 0.625f) + " w");
        Play("4 d");
    }

    /// <summary>Moves the mouse so that the crosshair lies on a point.</summary>
    public static void AimAt(Vector3 point)
    {
        var look = Town.Current.Player.GetComponent<MovementController>();
        Vector3 way = point - Camera.main.transform.position;
        float yaw = MathF.Atan2(way.x, way.z) * Mathf.Rad2Deg, pitch = -MathF.Asin(way.y / way.magnitude) * Mathf.Rad2Deg;
        Play(FormattableString.Invariant($"mouse {(yaw - Town.Get<float>(look, "yRotation")) / 4.5f} {(Town.Get<float>(look, "xRotation") - pitch) / 2}"));
    }

    /// <summary>Opens a mailbox once, lets the letter land, and clicks it.</summary>
    public static Mail PickUpFrom(Mailbox box)
    {
        WalkTo(box);
        Play("e");
        Play("40 wait");
        Mail letter = Letters().Last();
        AimAt(letter.transform.position);
        Play("click");
        return letter;
    }

    public static void OneLetterEach(Town town)
    {
        foreach (Mailbox box in town.Mailboxes)
        {
            Town.Set(box, "minNumMail", 1);
            Town.Set(box, "maxNumMail", 2);
        }
    }

    /// <summary>The neighbour stands 6 units ahead of the player, facing them, and peeks at once.</summary>
    public static void Watched(Town town)
    {
        town.Neighbour.transform.position = new Vector3(0, 1, 6);
        town.Neighbour.transform.rotation = Quaternion.Euler(0, 180, 0);
        town.Neighbour.GetComponent<Patrol>().enabled = false;
        Town.Set(town.Watcher, "chanceOfPeek", 1f);
    }
}
