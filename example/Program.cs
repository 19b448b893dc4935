/*
 * Runs a scripted session against the scene. Main sets the platform and data folder, builds the
 * scene once, then hands each input line to Run until input ends. Run dispatches on the first
 * word. The call and set commands reach scene objects, components or static members by reflection
 * through Target, and Convert turns the typed words into parameter or field values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host: builds the scene, then runs typed commands, one a line, until the end of the input.
/// Arguments: the platform (Android by default) and the data folder (persistentDataPath).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// The platform is parsed by enum member name and set before Scene.Build.
		// AppEventHandler.Start checks it and wires the store and ads only on Android.
		Application.platform = args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.Android;
		Application.persistentDataPath = args.Length > 1 ? args[1] : "data";
		Scene.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Run(line);
		}
		Engine.Reset();
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word starts with # are skipped, so a command script
		// can carry comments.
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		// A missing word, a bad number or an unknown target throws inside the try and is printed
		// as one error line, so the session goes on.
		try
		{
			switch (words[0])
			{
			case "frames":
				for (int i = int.Parse(words[1]); i > 0; i--)
				{
					Engine.Step();
				}
				break;
			case "press":
				Input.Press(Number(words[1]), Number(words[2]));
				break;
			case "move":
				Input.Move(Number(words[1]), Number(words[2]));
				break;
			case "release":
				Input.Release();
				break;
			case "call":
				Call(words[1], words.Skip(2).ToArray());
				break;
			case "set":
				Set(words[1], words[2]);
				break;
			case "answer":
				if (!AndroidPopUp.AnswerLast(words[1]))
				{
					Console.WriteLine("nothing open takes " + words[1]);
				}
				break;
			case "show":
				foreach (Transform panel in Scene.uiRoot.transform)
				{
					if (panel.gameObject.activeSelf)
					{
						Console.WriteLine(panel.name);
						Show(panel, "  ");
					}
				}
				break;
			default:
				Console.WriteLine("commands: frames N, press X Y, move X Y, release, call Target.Method args, set Target.field value, answer yes|no|ok, show");
				break;
			}
		}
		catch (Exception e)
		{
			// Reflection's Invoke wraps an exception thrown by the called member in
			// TargetInvocationException, so the inner message is the one printed.
			Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
		}
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static object Convert(string text, Type type)
	{
		// An enum takes a member name, such as Coin for ShopCharacter.PriceType. Any other type
		// goes through ChangeType, so "3" becomes 3 for an int parameter.
		return type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static bool Runs(Component c)
	{
		return c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
	}

	/// <summary>
	/// An object of the scene, or one of its components, with that member, found by object or type
	/// name (preferring one that runs); null with the type of that name for a static member.
	/// </summary>
	static object Target(string name, string member, out Type type)
	{
		// Candidates are each object in Scene.objects followed by its components. One matches by
		// object name or type name if its type has a public member of that name.
		object found = null;
		foreach (GameObject go in Scene.objects)
		{
			foreach (object c in go.GetComponents<Component>().Prepend<object>(go))
			{
				// The first match stays unless a later one runs and it does not. With four riders
				// each holding a Controller, Rider0's is kept unless it is inactive or disabled
				// and another is active and enabled.
				if ((go.name == name || c.GetType().Name == name) && c.GetType().GetMember(member).Length > 0 && (found == null || Runs(c) && !Runs(found)))
				{
					found = c;
				}
			}
		}
		// With no scene match, the type is looked up by simple name in the two assemblies and used
		// with a null owner, which suits static members.
		type = found?.GetType() ?? typeof(GameData).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()).FirstOrDefault(t => t.Name == name);
		if (type == null || type.GetMember(member).Length == 0)
		{
			throw new ArgumentException("no " + name + " with " + member + " in the scene");
		}
		return found;
	}

	static bool Runs(object c)
	{
		GameObject go = c as GameObject ?? ((Component)c).gameObject;
		return go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
	}

	/// <summary>Calls a method; a field or property is read.</summary>
	static void Call(string target, string[] args)
	{
		// Splitting at the last dot lets the target part hold dots. With no dot at all, Substring
		// gets -1 and throws, which Run reports.
		int dot = target.LastIndexOf('.');
		string name = target.Substring(dot + 1);
		object owner = Target(target.Substring(0, dot), name, out Type type);
		// The first public method with that name and exactly as many parameters as given words is
		// chosen. If there is none, the name is read as a field or property.
		MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
		object result;
		if (method == null)
		{
			MemberInfo member = type.GetMember(name)[0];
			result = member is FieldInfo field ? field.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
		}
		else
		{
			result = method.Invoke(owner, method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
		}
		if (result is IEnumerator routine)
		{
			((MonoBehaviour)owner).StartCoroutine(routine);
		}
		else if (method == null || method.ReturnType != typeof(void))
		{
			Console.WriteLine(target + " = " + result);
		}
	}

	static void Set(string target, string value)
	{
		int dot = target.LastIndexOf('.');
		string name = target.Substring(dot + 1);
		object owner = Target(target.Substring(0, dot), name, out Type type);
		FieldInfo field = type.GetField(name);
		field.SetValue(owner, Convert(value, field.FieldType));
		Console.WriteLine(target + " = " + field.GetValue(owner));
	}

	/// <summary>The active children, indented: a label's text, a button's state, a slider's value; hidden widgets are left out.</summary>
	static void Show(Transform parent, string indent)
	{
		foreach (Transform child in parent)
		{
			GameObject go = child.gameObject;
			UIWidget widget = go.GetComponent<UIWidget>();
			// A hidden object or a disabled widget is skipped together with its whole subtree,
			// because the recursion below is never reached for it.
			if (!go.activeSelf || widget != null && !widget.enabled)
			{
				continue;
			}
			string line = indent + go.name;
			if (go.GetComponent<UILabel>() != null)
			{
				line += ": " + go.GetComponent<UILabel>().text;
			}
			if (go.GetComponent<UIButton>() != null)
			{
				line += go.GetComponent<UIButton>().isEnabled ? " [enabled]" : " [disabled]";
			}
			if (go.GetComponent<UISlider>() != null)
			{
				line += " = " + go.GetComponent<UISlider>().value.ToString("0.00", CultureInfo.InvariantCulture);
			}
			Console.WriteLine(line);
			Show(child, indent + "  ");
		}
	}
}
