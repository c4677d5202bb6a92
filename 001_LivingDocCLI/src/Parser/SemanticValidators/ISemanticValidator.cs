/*
 * Contract for a check on a parsed Gherkin Feature that returns the errors it finds as
 * CLIExceptions.
 */
using System.Collections.Generic;
using Gherkin.Ast;

namespace LivingDoc.CLI.Parser.SemanticValidators
{
    public interface ISemanticValidator
    {
        List<CLIException> Validate(Feature feature);
    }
}
