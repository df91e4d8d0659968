/*
 * Does the host's part that Unity plays: builds the scene named by the first argument in code and
 * runs the stand-in's frame loop until Ctrl+C.
 */
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        switch (args.Length > 0 ? args[0] : "")
        {
            case "sorter": new SorterScene(); break;
            case "arm": new ArmScene(); break;
            case "soccer": new SoccerScene(); break;
            case "patch": new PatchScene(); break;
            default:
                Console.WriteLine("usage: mono Host.exe sorter|arm|soccer|patch [-mode=test]");
                return 1;
        }
        FrameLoop.Run();
        return 0;
    }
}
