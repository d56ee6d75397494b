using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Plays Unity's part: starts the game at the menu, steps the frames and plays the input devices and the
// screen from commands, one a line:
//   type NAME TEXT       types TEXT into the InputField NAME and ends the edit
//   choose NAME INDEX    chooses the entry INDEX of the Dropdown NAME
//   click NAME           clicks the Button NAME
//   key KEY [FRAMES]     holds the key (Space, Alpha1 to Alpha4) for some frames, then lets go for one
//   mouse BUTTON X Z [FRAMES]  points at the ground point (X, Z) and holds the mouse button (0 left, 1 right, 2 only points)
//   wait FRAMES          lets the frames pass
//   print                prints the active texts, where each visible object stands, and the lights' and images' colours
public class Runner
{
    private readonly TextWriter output;
    private Vector3? pointer;

    public bool Quit { get; private set; }

    public Runner(TextWriter output)
    {
        this.output = output;
        Engine.Reset();
        Application.quitting += () => Quit = true;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Steps(1);
    }

    public void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int Number(int index, int otherwise) => words.Length > index ? int.Parse(words[index]) : otherwise;
        switch (words.FirstOrDefault())
        {
            case "type":
                InputField field = Find<InputField>(words[1]);
                field.text = string.Join(" ", words.Skip(2));
                field.onEndEdit.Invoke(field.text);
                break;
            case "choose":
                Find<Dropdown>(words[1]).value = Number(2, 0);
                break;
            case "click":
                Find<Button>(words[1]).onClick.Invoke();
                break;
            case "key":
                Hold(Enum.Parse<KeyCode>(words[1]), Number(2, 1));
                break;
            case "mouse":
                pointer = new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), 0, float.Parse(words[3], CultureInfo.InvariantCulture));
                Hold(KeyCode.Mouse0 + Number(1, 0), Number(4, 1));
                break;
            case "wait":
                Steps(Number(1, 1));
                break;
            case "print":
                Print();
                break;
            case null:
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
    }

    private static T Find<T>(string name) => (GameObject.Find(name) ?? throw new ArgumentException("no active object " + name)).GetComponent<T>();

    private void Hold(KeyCode key, int frames)
    {
        Input.SetKey(key, true);
        Steps(frames);
        Input.SetKey(key, false);
        Steps(1);
    }

    private void Steps(int frames)
    {
        for (int i = 0; i < frames && !Quit; i++)
        {
            if (pointer != null && Camera.current != null) Input.mousePosition = Camera.current.WorldToScreenPoint(pointer.Value);
            Engine.Step();
        }
    }

    private void Print()
    {
        output.WriteLine("-- frame " + Engine.frame + ", scene " + SceneManager.GetActiveScene().name);
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            string text = t.GetComponent<Text>()?.text ?? t.GetComponent<InputField>()?.text ?? t.GetComponent<TextMesh>()?.text;
            if (text != null) output.WriteLine(Path(t) + ": " + text);
            if (t.GetComponent<MeshRenderer>() != null) output.WriteLine(Path(t) + " at " + t.position);
            if (t.GetComponent<Light>() is Light light) output.WriteLine(Path(t) + " light " + light.color + " x" + light.intensity);
            if (t.GetComponent<Image>() is Image image) output.WriteLine(Path(t) + " image " + image.color);
        }
    }

    private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}

public static class Program
{
    public static void Main()
    {
        var runner = new Runner(Console.Out);
        string line;
        while (!runner.Quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                runner.Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("cannot do '" + line + "': " + e.Message);
            }
        }
    }
}
