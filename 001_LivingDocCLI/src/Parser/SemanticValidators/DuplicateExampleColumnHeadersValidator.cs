/*
 * Finds Gherkin scenarios whose Examples header row repeats a column name and returns one
 * CLIException per repeated name in each Examples table. It walks the feature's direct children,
 * checks each Examples table that has a header, and prefixes the message with the scenario's line
 * and column when a location is present. An empty list means nothing was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gherkin.Ast;

namespace LivingDoc.CLI.Parser.SemanticValidators
{
    internal class DuplicateExampleColumnHeadersValidator : ISemanticValidator
    {
        public List<CLIException> Validate(Feature feature)
        {
            var exceptions = new List<CLIException>();
            foreach (var child in feature.Children)
            {
                // Children of other types are skipped without looking inside them.
                if (!(child is Scenario scenario)) continue;

                foreach (var examples in scenario.Examples)
                {
                    // An Examples table without a header row has no column names to compare.
                    if (examples.TableHeader == null) continue;
                    var tableRow = examples.TableHeader;
                    // Groups header cells by exact, case-sensitive value; for headers "a | b | a"
                    // only group "a" has a count above 1, giving one error.
                    var columnsWithDuplicateHeaders =
                        tableRow.Cells.GroupBy(g => g.Value)
                            .Where(g => g.Count() > 1);
                    foreach (var columnsWithDuplicateHeader in columnsWithDuplicateHeaders)
                    {
                        var message = (
                            $"Scenario '{scenario.Name}' already contains an " +
                            $"example column with header '{columnsWithDuplicateHeader.Key}'");

                        if (scenario.Location != null)
                        {
                            var location = scenario.Location;
                            // This is the scenario's location, not the header cell's, so every
                            // duplicate in one scenario reports the same line and column.
                            message = $"({location.Line}:{location.Column}): {message}";
                        }

                        exceptions.Add(new CLIException(message));
                    }
                }
            }

            return exceptions;
        }
    }
}
