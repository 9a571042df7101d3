// Replacement of ink's runtime (Ink.Runtime): reads a small part of ink's own script language; no registry serves ink for .NET.
// Supports text lines with # tags, * / + [choice] lines, == knot == headers and -> diverts (END, DONE).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ink.Runtime
{
    public class Story : Object
    {
        // One parsed script line
        private enum Kind { Text, Choice, Knot }

        private class Line
        {
            public Kind kind;
            public string text = "";
            public string divert;               // target after the line, or null
            public List<string> tags = new List<string>();
        }

        private static readonly Regex KnotRx = new Regex(@"^={2,}\s*(\w+)\s*=*$");
        private static readonly Regex DivertRx = new Regex(@"^(.*?)\s*->\s*(\w+)$");

        private readonly List<Line> lines = new List<Line>();
        private readonly Dictionary<string, int> knots = new Dictionary<string, int>();
        private readonly List<int> choiceTargets = new List<int>();   // line index per choice
        private int pos;
        private bool ended;

        public List<string> currentTags { get; private set; } = new List<string>();
        public List<Choice> currentChoices { get; } = new List<Choice>();
        public bool canContinue => !ended && currentChoices.Count == 0;

        /// <summary>
        /// Takes ink source text, unlike ink's Story, whose constructor takes the compiled JSON of
        /// a story.
        /// </summary>
        public Story(string source)
        {
            foreach (string raw in (source ?? "").Split('\n'))
            {
                string s = raw.Trim();
                if (s.Length == 0 || s.StartsWith("//"))
                    continue;
                Match knot = KnotRx.Match(s);
                if (knot.Success)
                {
                    knots[knot.Groups[1].Value] = lines.Count + 1;
                    lines.Add(new Line { kind = Kind.Knot, text = knot.Groups[1].Value });
                    continue;
                }
                var line = new Line { kind = Kind.Text };
                // Tags follow the first '#'
                string[] parts = s.Split('#');
                s = parts[0].Trim();
                for (int i = 1; i < parts.Length; i++)
                    if (parts[i].Trim().Length > 0)
                        line.tags.Add(parts[i].Trim());
                // A * line and a + line give the same choice, offered every time the flow reaches
                // it, unlike ink, where a * choice is offered only once.
                if (s.StartsWith("*") || s.StartsWith("+"))
                {
                    line.kind = Kind.Choice;
                    s = s.TrimStart('*', '+', ' ', '\t');
                }
                Match divert = DivertRx.Match(s);
                if (divert.Success)
                {
                    s = divert.Groups[1].Value;
                    line.divert = divert.Groups[2].Value;
                }
                if (line.kind == Kind.Choice && s.StartsWith("[") && s.IndexOf(']') > 0)
                    s = s.Substring(1, s.IndexOf(']') - 1);
                line.text = s.Trim();
                lines.Add(line);
            }
            // Check every divert target up front, like ink's compiler
            foreach (Line line in lines)
                if (line.divert != null)
                    Target(line.divert);
            Settle();
        }

        public string Continue()
        {
            if (!canContinue)
                throw new InvalidOperationException("Story cannot continue: it has ended or is waiting for a choice.");
            Line line = lines[pos++];
            currentTags = new List<string>(line.tags);
            if (line.divert != null)
                pos = Target(line.divert);
            Settle();
            return line.text + "\n";
        }

        public void ChooseChoiceIndex(int i)
        {
            if (i < 0 || i >= choiceTargets.Count)
                throw new ArgumentOutOfRangeException(nameof(i), $"Choice index {i} is out of range (0..{choiceTargets.Count - 1}).");
            // Choosing moves on without outputting the choice's text, unlike ink, where choice
            // text outside the square brackets is output after the choice is made.
            pos = choiceTargets[i];
            currentChoices.Clear();
            choiceTargets.Clear();
            Settle();
        }

        // Line index for a divert target; -1 means END/DONE
        private int Target(string name)
        {
            if (name == "END" || name == "DONE")
                return -1;
            if (knots.TryGetValue(name, out int index))
                return index;
            throw new ArgumentException($"ink: divert to unknown knot '{name}'.");
        }

        // Follow diverts until a text line, a choice set or the end
        private void Settle()
        {
            while (true)
            {
                if (pos < 0 || pos >= lines.Count || lines[pos].kind == Kind.Knot)
                {
                    ended = true;
                    return;
                }
                Line line = lines[pos];
                if (line.kind == Kind.Text && line.text.Length == 0 && line.divert != null)
                {
                    pos = Target(line.divert);     // bare "-> name"
                    continue;
                }
                if (line.kind == Kind.Text)
                    return;
                // Gather the whole choice set
                int end = pos;
                while (end < lines.Count && lines[end].kind == Kind.Choice)
                    end++;
                for (int k = pos; k < end; k++)
                {
                    currentChoices.Add(new Choice { text = lines[k].text, index = k - pos });
                    choiceTargets.Add(lines[k].divert != null ? Target(lines[k].divert) : end);
                }
                return;
            }
        }
    }
}
