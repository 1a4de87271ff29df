/*
 * Checks the attribute-driven command-line parser against one options class. It covers switch
 * names and short names, value separators, positional values, arrays with several parameters, the
 * static error state and the usage text. Parse and Fails wrap CommandLine.Parse. Errors are kept
 * in static state, so ErrorsAreReportedAndCleared clears them, and the assembly runs its tests one
 * at a time.
 */
using System;
using System.IO;
using Elrora.Shared;
using Xunit;

namespace Security.Tests
{
	public class CommandLineTests
	{
		class Options
		{
			[Argument(ArgumentOptions.Required | ArgumentOptions.ValueRequired, Name = "in", ShortName = "i", Group = "Files", HelpText = "Input file.")]
			public string Input;
			[Argument(ArgumentOptions.MultipleValues, Default = true, ValueName = "file")]
			public string[] Files { get; set; }
			/// <summary>
			/// Up to two comma-separated parameters with only the first required; a missing one
			/// becomes null.
			/// </summary>
			[Argument(ArgumentOptions.Unique, ShortName = "l", ValueName = "file,license", Parameters = 2, RequiredParameters = 1)]
			public string[] License;
			[Argument(ShortName = "g", Parameters = 1, RequiredParameters = 0)]
			public string[] Generate;
			[Argument(ShortName = "v", Parameters = 2, RequiredParameters = 2)]
			public int[] Values;
			[Argument(ShortName = "", HelpText = "No logo.")]
			public bool NoLogo;
			[Argument(ArgumentOptions.Hidden, HelpText = "Secret.")]
			public bool Secret;
			[Argument(ShortName = "?")]
			public bool Help;
		}

		static Options Parse(params string[] args)
		{
			Options o = new Options();
			Assert.True(CommandLine.Parse(o, args));
			return o;
		}

		static void Fails(params string[] args)
		{
			Assert.False(CommandLine.Parse(new Options(), args));
			Assert.True(CommandLine.HasErrors);
		}

		[Fact]
		public void NamesValuesAndPositionals()
		{
			// Matching ignores case, "-" works like "/", a value may follow as the next argument,
			// and arguments without a switch go to Files in order.
			Options o = Parse("/IN:a.txt", "x", "-nologo", "y", "/v", "3,4");
			Assert.Equal("a.txt", o.Input);
			Assert.Equal(new[] { "x", "y" }, o.Files);
			Assert.True(o.NoLogo);
			Assert.Equal(new[] { 3, 4 }, o.Values);
			Assert.Equal("b", Parse("/i", "b").Input);
			// "=" also separates a value, and a trailing "-" turns a flag off.
			Assert.False(Parse("/i=c", "/nologo-").NoLogo);
		}

		[Fact]
		public void ArraysArePaddedWithNull()
		{
			Options o = Parse("/i:a", "/l:lic.xml", "/g");
			// License takes two parameters, so with one given the array still has two elements.
			Assert.Equal(new string[] { "lic.xml", null }, o.License);
			Assert.Equal(new string[] { null }, o.Generate);
			Assert.Equal(new[] { "2048" }, Parse("/i:a", "/g:2048").Generate);
		}

		[Fact]
		public void ErrorsAreReportedAndCleared()
		{
			Fails("x");                                   // required missing
			Fails("/i");                                  // value missing
			Fails("/i:a", "/l:a", "/l:b");                // unique twice
			Fails("/i:a", "/l:a,b,c");                    // too many parameters
			Fails("/i:a", "/v:1");                        // too few parameters
			Fails("/i:a", "/v:1,x");                      // not a number
			Fails("/i:a", "/bogus");                      // unknown switch
			// The Fails calls left errors behind; ClearErrors resets the shared state before
			// ReportError adds one by hand.
			CommandLine.ClearErrors();
			Assert.False(CommandLine.HasErrors);
			CommandLine.ReportError("bad", "in");
			Assert.True(CommandLine.HasErrors);
			// With an error recorded, ShowErrorOrUsage returns 1.
			Assert.Equal(1, CommandLine.ShowErrorOrUsage(new Options(), false));
		}

		[Fact]
		public void HelpWaivesRequiredAndShowsUsage()
		{
			Options o = new Options();
			// /? makes Parse return false without recording an error, even though the required /in
			// is missing.
			Assert.False(CommandLine.Parse(o, new[] { "/?" }));
			Assert.False(CommandLine.HasErrors);
			Assert.True(o.Help);
			string usage = CommandLine.GetUsage(o, 60, UsageFormat.Full);
			Assert.Contains("/in:<value> (/i)", usage);
			Assert.Contains("[<file> ...]", usage);
			Assert.Contains("Files", usage);
			Assert.DoesNotContain("Secret", usage);
			// Every line of the usage, less trailing spaces, fits the 60-column width passed to
			// GetUsage.
			foreach (string line in usage.Split('\n'))
				Assert.True(line.TrimEnd().Length <= 60, line);
		}
	}
}
