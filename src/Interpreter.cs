/*
 * Turns an action string such as "pause[2] flag[seen|true]" into method calls on a context object
 * through reflection. Run cuts the text at each ']' and parses each piece into a name and
 * '|'-separated arguments. It then finds a public method named after that action with its first
 * letter capitalized, converts each argument to the parameter's type and invokes the method.
 * Actions run in order, and the first unknown name stops the rest.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using BrabeRa.Dialogue;
using BrabeRa.SOCollection;

public class Interpreter
{
	public class Expression
	{
		public System.Reflection.MethodInfo method;
		public object[] args;

		public Expression(System.Reflection.MethodInfo method, object[] args)
		{
			this.method = method;
			this.args = args;
		}
	}

	public class ExpressionStrings
	{
		public string methodName;
		public string[] parameters;
		char openBracket = '[';
		char closeBracket = ']';
		char divider = '|';
		public ExpressionStrings(string exp)
		{
			// For example, "goto[intro|2" splits on '[' into the name "goto" and the arguments
			// "intro" and "2".
			var s = exp.TrimEnd(closeBracket).Split(openBracket);
			this.methodName = s[0].Trim();
			
			// A name with no brackets, or with empty brackets, gets no arguments.
			if(s.Length > 1 && s[1] != string.Empty)
			{
				this.parameters = s[1].Split(divider);
			}
			else{
				this.parameters = new string[0];
			}

			for(int i = 0 ; i < parameters.Length ; i++)
			{
				this.parameters[i] = this.parameters[i].Trim();
			}
		}
	}

	public static void Run(object context, string text)
	{
		text = text.Trim();
		if(text == string.Empty)
		{
			return;
		}
		
		Debug.Log(text);
		
		List<ExpressionStrings> expressionStrings = new List<ExpressionStrings>();

		// Splitting on ']' leaves the text after the last ']' as the final piece, and the loop
		// skips it. So "pause[1] flag[x]" yields two actions, while "pause[1] flag" yields only
		// one.
		string[] s = text.Split(']');
		for(int i = 0 ; i < s.Length - 1 ; i++)
		{
			expressionStrings.Add(new ExpressionStrings(s[i]));
		}

		
		for(int i = 0 ; i < expressionStrings.Count ; i++)
		{
			var type = context.GetType();
			string name = expressionStrings[i].methodName;
			// Only the first letter is upper-cased, so "dEBUG" looks for "DEBUG".
			var method = type.GetMethod($"{Char.ToUpper(name[0])}{name.Substring(1)}");

			if(method == null)
			{
				Debug.LogWarning($"{expressionStrings[i].methodName} expression method not defined!");
				// Returning here also drops every action that follows in the same text.
				return;
			}

			var parameterInfo = method.GetParameters();

			var args = new object[parameterInfo.Length];

			for(int j = 0 ; j < parameterInfo.Length ; j++)
			{
				if(j < expressionStrings[i].parameters.Length)
				{
					// Text is converted to each parameter's type. Missing arguments take the
					// declared default, so [goto|intro] passes line -1, or the type's default where
					// none is declared. Extra arguments are ignored.
					args[j] = System.ComponentModel.TypeDescriptor.GetConverter(parameterInfo[j].ParameterType).ConvertFromString(expressionStrings[i].parameters[j]);
				}
				else
				{
					args[j] = parameterInfo[j].HasDefaultValue ? parameterInfo[j].DefaultValue : (parameterInfo[j].ParameterType.IsValueType ? Activator.CreateInstance(parameterInfo[j].ParameterType) : null);
				}
			}
			// An exception thrown inside the action reaches the caller wrapped in a
			// TargetInvocationException.
			method.Invoke(context, args);
		}
	}

}
