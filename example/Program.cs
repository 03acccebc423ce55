using System;

// The example's start: loads the scene, then plays one typed command a line until input ends.
Host.LoadScene();
Console.WriteLine(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null) {
    Host.Run(line);
    Console.WriteLine(Host.Screen());
}
