using System;
using System.Collections.Generic;
namespace Rentara.Infrastructure.Expression
{
	/// <summary>
	/// Executes expressions which have been parsed by NBExprParser
	/// </summary>
	/// <remarks>
	/// <para>The operation of NBExprRuntime is to calculate an NBExpression supplied to it. It supports resolving variables
	/// using the Variables collection, and resolving more complex variables with the OnRequestVariable event.</para>
	/// 
	/// <para>FUNCTIONS here have different names than functions in RentaRa</para>
	/// 
	/// <para>Functions:
	/// <c>
	///		abs(x)		Returns the absolute value of x, where x is a number
	///		min(x, y)	Returns the smallest of x and y, where x and y are numbers
	///		max(x, y)	Returns the greatest of x and y, where x and y are numbers
	///		rnd([x])	Returns a random value between 0 and 1, or a value between 0 and x (exclusive)
	///		ln(x)		Returns the natural logarithm of x, where x is a number
	///		log(x)		Returns the base-10 logarithm of x, where x is a number
	///		sqrt(x)		Returns the square root of x, where x is a number
	///		floor(x)	Returns x rounded down to the nearest integer
	///		ceiling(x)	Returns x rounded up to the nearest integer
	///		round(x)	Returns x rounded to the nearest integer (bankers rounding applies)
	/// </c>
	/// </para>
	/// 
	/// <para>Constants and Variables
	/// <c>
	///		π, pi		(3.14159265358979323846)
	///		e			(2.7182818284590452354)
	///		φ, phi		(1.61803398874989484820)
	///		Ω			(0.5671432904)
	/// </c>
	/// 
	/// To specify additional variables, use the Variables dictionary.
	/// </para>
	/// </remarks>
	public class NBExprRuntime
	{
		/// <summary>
		/// Names match case-insensitively, so "Rate" and "rate" are one entry.
		/// </summary>
		private Dictionary<string, object> m_variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Fires a variable is requested and not found in the Variables dictionary.
		/// </summary>
		public event RequestVariable OnRequestVariable;

		/// <summary>
		/// Fires when a function is requested. FUNCTIONS here have different names than functions in RentaRa
		/// </summary>
		public event RequestFunction OnRequestFunction;

		/// <summary>
		/// Variables that expressions can refer to by name (case-insensitive).
		/// </summary>
		public Dictionary<string, object> Variables { get { return m_variables; } }

		/// <summary>
		/// Executes NBExpression objects provided by NBExprParser
		/// </summary>
		/// <param name="expr">The NBExpression to execute</param>
		/// <returns>Returns the result of the calculation, an int, a double or a bool</returns>
		public object Execute(NBExpression expr)
		{
			// A null expression, which Parse returns for empty input, yields 0.
			object ret = 0;
			if (expr is NBArithExpression)
			{
				NBArithExpression expr2 = expr as NBArithExpression;
				var v1 = Execute(expr2.Left);
				var v2 = Execute(expr2.Right);
				// Results of && and || are bools; turning them into 1 or 0 lets them take part in
				// arithmetic, as in (a > 1 && b > 1) + 1.
				if (v1 is bool) v1 = (bool)v1 ? 1 : 0;
				if (v2 is bool) v2 = (bool)v2 ? 1 : 0;

				switch (expr2.Op)
				{
					case NBExpressionOperators.Add:
						// Each conditional has type double, so every arithmetic result is a double
						// even for two ints: 1 + 2 gives 3.0, and 7 / 2 gives 3.5. A string, long
						// or decimal operand fails on the unboxing cast with InvalidCastException.
						return (v1 is int ? (int)v1 : (double)v1) + (v2 is int ? (int)v2 : (double)v2);
					case NBExpressionOperators.Sub:
						return (v1 is int ? (int)v1 : (double)v1) - (v2 is int ? (int)v2 : (double)v2);
					case NBExpressionOperators.Mul:
						return (v1 is int ? (int)v1 : (double)v1) * (v2 is int ? (int)v2 : (double)v2);
					case NBExpressionOperators.Div:
						return (v1 is int ? (int)v1 : (double)v1) / (v2 is int ? (int)v2 : (double)v2);
					case NBExpressionOperators.Mod:
						return (v1 is int ? (int)v1 : (double)v1) % (v2 is int ? (int)v2 : (double)v2);
					case NBExpressionOperators.Pow:
						return Math.Pow(v1 is int ? (int)v1 : (double)v1, v2 is int ? (int)v2 : (double)v2);
					case NBExpressionOperators.Equal:
						// Comparisons are made as doubles and return int 1 or 0.
						return (v1 is int ? (int)v1 : (double)v1) == (v2 is int ? (int)v2 : (double)v2) ? 1 : 0;
					case NBExpressionOperators.NotEqual:
						return (v1 is int ? (int)v1 : (double)v1) == (v2 is int ? (int)v2 : (double)v2) ? 0 : 1;
					case NBExpressionOperators.LessThen:
						return (v1 is int ? (int)v1 : (double)v1) < (v2 is int ? (int)v2 : (double)v2) ? 1 : 0;
					case NBExpressionOperators.LesserOrEqual:
						return (v1 is int ? (int)v1 : (double)v1) <= (v2 is int ? (int)v2 : (double)v2) ? 1 : 0;
					case NBExpressionOperators.GreaterThen:
						return (v1 is int ? (int)v1 : (double)v1) > (v2 is int ? (int)v2 : (double)v2) ? 1 : 0;
					case NBExpressionOperators.GreaterOrEqual:
						return (v1 is int ? (int)v1 : (double)v1) >= (v2 is int ? (int)v2 : (double)v2) ? 1 : 0;
					case NBExpressionOperators.LogicalAnd:
						// Both sides were already evaluated above, so neither && nor ||
						// short-circuits. The result is a bool.
						return (v1 is int ? (int)v1 : (double)v1) != 0 && (v2 is int ? (int)v2 : (double)v2) != 0;
					case NBExpressionOperators.LogicalOr:
						return (v1 is int ? (int)v1 : (double)v1) != 0 || (v2 is int ? (int)v2 : (double)v2) != 0;
				}
			}
			else if (expr is NBIntLiteral)
				return (expr as NBIntLiteral).Value;
			else if (expr is NBFloatLiteral)
				return (expr as NBFloatLiteral).Value;
			else if (expr is NBStringLiteral)
				return (expr as NBStringLiteral).Value;
			else if (expr is NBVariable)
				return RequestVariable(expr as NBVariable);
			else if (expr is NBFunction)
				return RequestFunction(expr as NBFunction);

			return ret;
		}

		private static Random rnd = new Random();

		/// <summary>
		/// Lookup order is the dictionary, then the event, then built-ins, so either of the first
		/// two can shadow pi or e.
		/// </summary>
		private object RequestVariable(NBVariable variable)
		{
			// First, requesty by variable name explicitly
			object ret;
			if (Variables.TryGetValue(variable.Ident, out ret))
				return ret;

			// Next, allow an external module to return the variable
			if (OnRequestVariable != null)
			{
				NBRequestVariableArg arg = new NBRequestVariableArg(variable.Ident);
				OnRequestVariable(arg);
				// Assigning Value, even null, sets HasValue.
				if (arg.HasValue)
					return arg.Value;
			}

			// Finally, fall back to built-in values
			switch (variable.Ident.ToLower())
			{
				case "π":
				case "pi":
					return Math.PI;
				case "e":
					return Math.E;
				case "φ":
				case "phi":
					return (1.0 + Math.Sqrt(5.0)) * 0.5;
				case "Ω":
				case "ω":
					return 0.5671432904; // Omega constant
				default:
					throw new Exception("Unknown identifier: " + variable.Ident);
			}
		}

		/// <summary>
		/// Arguments are evaluated before the handler runs. A handler that sets a value overrides a
		/// built-in of the same name.
		/// </summary>
		private object RequestFunction(NBFunction func)
		{
			List<object> args = new List<object>();
			foreach (var p in func.Args)
				args.Add(Execute(p));

			if (OnRequestFunction != null)
			{
				NBRequestFunctionArg arg = new NBRequestFunctionArg(func.Ident, args.ToArray());
				OnRequestFunction(arg);
				if (arg.HasValue)
					return arg.Value;
			}

			switch (func.Ident.ToLower())
			{
				case "sqrt":
					if (args.Count != 1)
						throw new Exception("Invalid argument supplied for sqrt(x)");
					// Built-ins compute in double: min(1, 2) returns 1.0, and sqrt of a negative
					// returns NaN.
					var sqrt_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					return Math.Sqrt(sqrt_arg1);

				case "min":
					if (args.Count != 2)
						throw new Exception("Invalid argument supplied for min(x,y)");
					var min_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					var min_arg2 = (args[1] is int) ? (int)args[1] : (double)args[1];
					return Math.Min(min_arg1, min_arg2);

				case "max":
					if (args.Count != 2)
						throw new Exception("Invalid argument supplied for max(x,y)");
					var max_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					var max_arg2 = (args[1] is int) ? (int)args[1] : (double)args[1];
					return Math.Max(max_arg1, max_arg2);

				case "abs":
					if (args.Count != 1)
						throw new Exception("Invalid argument supplied for abs(x)");
					var abs_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					return Math.Abs(abs_arg1);

				case "ln":
					if (args.Count != 1)
						throw new Exception("Invalid argument supplied for ln(x)");
					var ln_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					return Math.Log(ln_arg1);

				case "log":
					if (args.Count != 1)
						throw new Exception("Invalid argument supplied for log(x)");
					var log_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					return Math.Log10(log_arg1);

				case "floor":
					if (args.Count != 1)
						throw new Exception("Invalid argument supplied for floor(x)");
					var floor_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					return Math.Floor(floor_arg1);

				case "ceiling":
					if (args.Count != 1)
						throw new Exception("Invalid argument supplied for ceiling(x)");
					var ceil_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					return Math.Ceiling(ceil_arg1);

				case "round":
					if (args.Count != 1)
						throw new Exception("Invalid argument supplied for round(x)");
					var round_arg1 = (args[0] is int) ? (int)args[0] : (double)args[0];
					// Math.Round defaults to ToEven: round(2.5) is 2 and round(3.5) is 4.
					return Math.Round(round_arg1);

				case "rnd":
					switch (args.Count)
					{
						case 0:
							return rnd.NextDouble();
						case 1:
							// An int bound returns an int in [0, x); a negative bound throws
							// ArgumentOutOfRangeException. A double bound returns a double in [0,
							// x).
							if(args[0] is int)
								return rnd.Next((int)args[0]);
							else
								return rnd.NextDouble() * (double)args[0];
						default:
							throw new Exception("Invalid argument supplied for rnd([x])");
					}

				default:
					throw new Exception("Unknown function: " + func.Ident);
			}
		}
	}

	/// <summary>
	/// Event class for requesting variables using the OnRequestVariable event
	/// </summary>
	public class NBRequestVariableArg
	{
		/// <summary>
		/// HasValue becomes true only through the Value setter.
		/// </summary>
		public NBRequestVariableArg(string ident)
		{
			_ident = ident;
		}

		private string _ident;
		private object _value;

		/// <summary>
		/// The identifier of the requested variable
		/// </summary>
		public string Ident { get { return _ident; } }

		private bool _hasValue = false;
		/// <summary>
		/// Flag, signifies whether a value has been supplied by an event handler
		/// </summary>
		public bool HasValue { get { return _hasValue; } }

		/// <summary>
		/// The value for this variable determined by an event handler
		/// </summary>
		public object Value { get { return _value; } set { _value = value; _hasValue = true; } }
	}
	/// <summary>
	/// Event class for specifying a value for a function evaluated using the OnRequestFunction event.
	/// </summary>
	public class NBRequestFunctionArg : NBRequestVariableArg
	{
		/// <summary>
		/// Arguments holds the already-evaluated values, in call order.
		/// </summary>
		public NBRequestFunctionArg(string ident, object[] args)
			: base(ident)
		{
			_args = args;
		}

		private object[] _args;

		/// <summary>
		/// The function arguments
		/// </summary>
		public object[] Arguments { get { return _args; } }
	}
}
