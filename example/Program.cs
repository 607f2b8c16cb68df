// Starts the host: builds the scene, runs a frame, then takes one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        PlayerLoop.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Host.Run(line, Console.Out))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
