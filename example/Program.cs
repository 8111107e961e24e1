using System;
using System.Collections.Generic;
using System.Linq;

namespace VocaTest.Example
{
    // A caller of VocaTest on the console. "FILE [MORE...]" tests you over the pairs of FILE and of
    // MORE files in random order and saves into FILE; "--print FILE" prints FILE's word list.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0 || (args[0] == "--print" && args.Length != 2))
            {
                Console.Error.WriteLine("usage: VocaTest.Example.exe FILE [MORE...] | --print FILE");
                return 2;
            }

            if (args[0] == "--print")
            {
                new VocsPrintDocument(new Vocs(new[] { args[1] })).Print();
                return 0;
            }

            Vocs vocs = new Vocs(new[] { args[0] });
            vocs.AppendVocs(args.Skip(1).ToArray());

            List<Vocs.Voc> words = vocs.GetVocs(false, true);
            int passed = 0;
            foreach (Vocs.Voc voc in words)
            {
                Console.Write(voc.Language1 + ": ");
                string answer = Console.ReadLine();
                bool result = !string.IsNullOrEmpty(answer) && answer == voc.Language2;

                vocs.NotifyResult(voc.ID, result);
                if (result)
                    passed++;
            }

            vocs.SaveStats(words.Count, passed);
            Console.WriteLine(passed + " of " + words.Count + " right");
            vocs.WriteToFile(args[0]);
            return 0;
        }
    }
}
