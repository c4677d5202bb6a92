/*
 * Builds a FeaturesNode tree from every feature file a provider supplies. Each file's text is
 * parsed with the Gherkin parser using SpecFlow dialects, checked by semantic validators, and
 * mapped into feature, background, scenario, step and example data. Features are placed under
 * folder nodes created on demand from each file's folder list. Every feature, scenario and example
 * gets a TitleHash, an MD5 of its parent's hash (for a feature, its path) followed by its own
 * title, so equal titles under different parents hash differently. Scenarios inside rules are
 * flattened to sit directly under their feature.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gherkin;
using Gherkin.Ast;
using LivingDoc.CLI.Parser.SemanticValidators;
using LivingDoc.Dtos;
using TechTalk.SpecFlow.Parser;

namespace LivingDoc.CLI.Parser
{
    public class Parser
    {
        /// <summary>
        /// Written into each root node's Versions.JSONSchemaVersion.
        /// </summary>
        public const string JSONSchemaVersion = "V3";

        /// <summary>
        /// One parser instance is reused for every file in a Parse call.
        /// </summary>
        private readonly Gherkin.Parser<GherkinDocument> _gherkinParser;
        private readonly IHashUtil _hashUtil;
        private readonly IFeatureFileProvider _featureFileProvider;
        /// <summary>
        /// Each validator is run against every parsed feature; any error it reports stops the whole
        /// Parse.
        /// </summary>
        private readonly List<ISemanticValidator> semanticValidators;

        public Parser(IFeatureFileProvider featureFileProvider)
        {
            _gherkinParser = new Gherkin.Parser<GherkinDocument>();
            _hashUtil = new HashUtil();
            _featureFileProvider = featureFileProvider;
            semanticValidators = new List<ISemanticValidator>
            {
                new DuplicateExampleColumnHeadersValidator()
            };
        }

        /// <summary>
        /// Builds a fresh tree on each call and throws as soon as a file fails semantic validation,
        /// so no partial tree is returned. projectLanguage only chooses the dialect the token
        /// matcher starts from.
        /// </summary>
        public FeaturesNode Parse(string rootNodeTitle, string projectLanguage = "en", string workItemPrefix = "", string workItemUrlTemplate = "")
        {
            var featureFileResources = _featureFileProvider.GetFeatureFileResources();

            var rootNode = new FeaturesNode
            {
                Title = rootNodeTitle,
                Versions = new Versions
                {
                    JSONSchemaVersion = JSONSchemaVersion,
                    BuildToolVersion = "V1",
                },
                Prefix = workItemPrefix,
                WorkItemUrlTemplate = workItemUrlTemplate,
            };

            foreach (var featureResource in featureFileResources)
            {
                IFolderNode foldersNode = rootNode;

                // Files with no folders are attached directly to the root node.
                if (featureResource.Folders.Length > 0)
                {
                    foldersNode = InsertAndGetFolder(rootNode, featureResource.Folders);
                }

                var featureFileContent = featureResource.Content;
                // A null projectLanguage falls back to en-US, while omitting the argument gives
                // en.
                var defaultLanguage = projectLanguage ?? "en-US";
                var gherkinDocument = ParseFeatureFileContent(featureFileContent, defaultLanguage);
                CheckSemanticErrors(gherkinDocument);
                // When parsing yields no feature, as for empty or whitespace-only files, a
                // placeholder with no name, tags or children lets the loop continue, giving a
                // feature titled after the file name with no scenarios.
                var feature = gherkinDocument.Feature ?? new Feature(new Tag[0], null, null, null, null, null, new StepsContainer[0]);

                // Set Feature with FeatureData for JSONSchemaVersion 3
                var featureData = new FeatureDataNode
                {
                    FilePath = featureResource.FilePath,
                    FileName  = featureResource.FileName,
                    RepositoryPath = featureResource.RepositoryRootRelativePath,
                    Keyword = feature.Keyword,
                    Description = feature.Description,
                    Tags = feature.Tags.Select(t => t.Name).ToList(),
                    Title = feature.Name ?? Path.GetFileNameWithoutExtension(featureResource.FileName),
                };
                // The feature's hash parent is its repository path when known; otherwise it is the
                // folders and file name joined with backslashes. For Folders [a, b] and x.feature
                // with no Feature line, the hash is MD5 of a\b\x.feature + x. Changing this input
                // changes every scenario and example hash below it.
                featureData.TitleHash = RecalculateTitleHash(featureData.Title, featureData.RepositoryPath ?? string.Join(@"\", featureResource.Folders.Concat(new[] { featureResource.FileName })));


                // SingleOrDefault throws if a feature has more than one Background.
                var background = feature.Children.SingleOrDefault(c => c is Background) as Background;
                if(background != null)
                {
                    featureData.BackGround.Keyword = background.Keyword;
                    featureData.BackGround.Description = background.Description;
                    // Background steps are resolved with the feature's own language, not the
                    // project default.
                    featureData.BackGround.Steps = GetStepData(background.Steps, feature.Language);
                }

                AddScenarios(featureData, feature, feature.Language);

                foldersNode.Features.Add(featureData);
            }

            return rootNode;
        }

        /// <summary>
        /// Walks a feature's or rule's children in order; a Scenario with any Examples block
        /// becomes an outline. Rules recurse with the same featureData, so their scenarios hash
        /// against the feature's TitleHash rather than the rule's. Children other than Scenario and
        /// Rule, such as backgrounds, are not handled here.
        /// </summary>
        private void AddScenarios(FeatureDataNode featureData, IHasChildren gherkinNodeWithChildren, string language)
        {
            foreach (var child in gherkinNodeWithChildren.Children)
            {
                switch (child)
                {
                    case Scenario scenario:
                        if (scenario.Examples.Any())
                        {
                            featureData.ScenarioDefinitions.Add(SetScenarioOutlineData(scenario, language, featureData.TitleHash));
                        }
                        else
                        {
                            featureData.ScenarioDefinitions.Add(SetScenarioData(scenario, language, featureData.TitleHash));
                        }
                        break;
                    case Rule rule:
                        // Scenarios in rules are added as if they were not in a rule.
                        AddScenarios(featureData, rule, language);
                        break;
                }
            }
        }

        /// <summary>
        /// Hashes the plain concatenation with no separator: parent abc and title Login hash
        /// abcLogin. A null title adds nothing, so the hash is of the parent alone.
        /// </summary>
        private string RecalculateTitleHash(string title, string parentHash = "")
        {
            return _hashUtil.MD5Hash(parentHash + title);
        }

        /// <summary>
        /// Walks the titles one level at a time, reusing the first child folder whose title matches
        /// exactly or appending a new one, and returns the deepest node. For titles [a, b] under a
        /// root that already holds a, only b is created, under a. An empty title list returns the
        /// node unchanged.
        /// </summary>
        private IFolderNode InsertAndGetFolder(IFolderNode node, IEnumerable<string> titles)
        {
            var result = titles.ToList();
            if (result.Any())
            {
                var folderTitle = result.First();

                var folder = node.Folders.FirstOrDefault(f => f.Title == folderTitle);

                if (folder != null)
                {
                    return InsertAndGetFolder(folder, result.Skip(1));
                }

                var childFolder = new FeatureFolderNode { Title = folderTitle };
                node.Folders.Add(childFolder);

                return InsertAndGetFolder(childFolder, result.Skip(1));
            }

            return node;
        }

        /// <summary>
        /// Builds a scenario without examples; its hash chains from the feature's TitleHash.
        /// </summary>
        private ScenarioData SetScenarioData(Scenario scenario, string language, string parentTitleHash)
        {
            var scenarioData = new ScenarioData
            {
                Keyword = scenario.Keyword,
                Description = scenario.Description,
                Title = scenario.Name,
                Tags = scenario.Tags.Select(t => t.Name).ToList(),
                Steps = GetStepData(scenario.Steps, language)
            };
            
            scenarioData.TitleHash = RecalculateTitleHash(scenarioData.Title, parentTitleHash);

            return scenarioData;
        }

        /// <summary>
        /// Gets a list of StepData based on the steps seen the current feature file.
        /// Cleans any special characters from the step keywords to appropriate vales. e.g. '* -> And'
        /// </summary>
        /// <param name="steps">Annotated .feature steps</param>
        /// <returns>A clean set of StepData</returns>
        private List<StepData> GetStepData(IEnumerable<Step> steps, string language)
        {
            var stepData = new List<StepData>();

            // Returning here matters because firstStep would be null for an empty list.
            if (!steps.Any())
            {
                return stepData;
            }

            var specFlowGherkinDialectProvider = new SpecFlowGherkinDialectProvider(language);

            var firstStep = steps.FirstOrDefault();
            var dialect = specFlowGherkinDialectProvider.GetDialect(language, firstStep.Location);
            // The first Given keyword other than the '* ' wildcard stands in when a list starts
            // with And or But, so such a leading step reports StepKeyword Given.
            var givenStepKeyword = dialect.GivenStepKeywords.FirstOrDefault(s => s != "* ");

            var prevStepKeyword = IsIdempotentStepKeyword(dialect, firstStep.Keyword)
                ? givenStepKeyword
                : firstStep.Keyword;
            foreach (var step in steps)
            {
                dialect = specFlowGherkinDialectProvider.GetDialect(language, step.Location);
                var currentStepKeyword = step.Keyword;

                // Keywords are compared untrimmed because the dialect lists hold them with their
                // trailing space, as in 'Given '.
                if (prevStepKeyword != currentStepKeyword && !IsIdempotentStepKeyword(dialect, currentStepKeyword))
                {
                    prevStepKeyword = currentStepKeyword;
                }

                var data = new StepData
                {
                    Keyword = currentStepKeyword.Trim(),
                    Text = step.Text.Trim(),
                    // Keyword translated to the standard Gherkin keywords Given, When, Then,
                    // not to be confused with localized keywords such as Soit in French
                    StepKeyword = GetGherkinKeyword(dialect, prevStepKeyword),
                    GherkinKeyword = GetGherkinKeyword(dialect, currentStepKeyword)
                };

                if (step.Argument is DocString docString)
                {
                    data.MultiLineString = docString.Content;
                }
                else if (step.Argument is DataTable dataTable)
                {
                    data.DataTable = new TableData { Header = null };//there is no header for a table that follows a step
                    data.DataTable.TableRows.AddRange(GetTableRowData(dataTable.Rows));
                }

                stepData.Add(data);
            }

            return stepData;
        }

        /// <summary>
        /// Checks whether a gherkin keyword is an idempotent
        /// keyword like And or But.
        /// </summary>
        /// <param name="dialect">The gherkin dialect used in the document</param>
        /// <param name="nonTrimmedStepKeyword">Gherkin keyword (with whitespace)</param>
        private bool IsIdempotentStepKeyword(GherkinDialect dialect, string nonTrimmedStepKeyword)
        {
            return dialect.AndStepKeywords.Concat(dialect.ButStepKeywords).Contains(nonTrimmedStepKeyword);
        }

        /// <summary>
        /// Translates the gherkin keyword to the standard
        /// english language keywords: And, But, Given, When and Then
        /// </summary>
        /// <param name="dialect">The gherkin dialect used in the document</param>
        /// <param name="nonTrimmedStepKeyword">Gherkin keyword (with whitespace)</param>
        /// <returns>The standard gherkin keyword</returns>
        private string GetGherkinKeyword(GherkinDialect dialect, string nonTrimmedStepKeyword)
        {
            if (dialect.AndStepKeywords.Contains(nonTrimmedStepKeyword))
            {
                return "And";
            }
            if (dialect.GivenStepKeywords.Contains(nonTrimmedStepKeyword))
            {
                return "Given";
            }
            if (dialect.WhenStepKeywords.Contains(nonTrimmedStepKeyword))
            {
                return "When";
            }
            if (dialect.ThenStepKeywords.Contains(nonTrimmedStepKeyword))
            {
                return "Then";
            }
            if (dialect.ButStepKeywords.Contains(nonTrimmedStepKeyword))
            {
                return "But";
            }
            return "And";
        }

        /// <summary>
        /// Creates a data representation of the Gherkin.Ast.Table Rows.
        /// </summary>
        /// <param name="tableRows">Gherkin.Ast.Table Rows</param>
        /// <returns>A List of TableRowData</returns>
        private List<TableRowData> GetTableRowData(IEnumerable<TableRow> tableRows)
        {
            var rows = new List<TableRowData>();
            // A null row sequence gives an empty list instead of throwing.
            if(tableRows != null)
            {
                rows.AddRange(tableRows.Select(tableRow => new TableRowData
                {
                    Cells = tableRow.Cells.Select(c => c.Value).ToList()
                }));
            }

            return rows;
        }

        /// <summary>
        /// Builds an outline. Each Examples block hashes its title against the outline's hash, so
        /// two blocks with the same title under one outline get the same hash.
        /// </summary>
        private ScenarioData SetScenarioOutlineData(Scenario scenarioOutline, string language, string parentTitleHash)
        {
            var scenario = new ScenarioData
            {
                Keyword = scenarioOutline.Keyword,
                Description = scenarioOutline.Description,
                Tags = scenarioOutline.Tags.Select(t => t.Name).ToList(),
                Title = scenarioOutline.Name,
                Steps = GetStepData(scenarioOutline.Steps, language),
                Examples = new List<ExampleData>()
            };
            
            scenario.TitleHash = RecalculateTitleHash(scenario.Title, parentTitleHash);


            if (scenarioOutline.Examples.Any())
            {
                foreach (var examples in scenarioOutline.Examples)
                {
                    var e = new ExampleData
                    {
                        Keyword = examples.Keyword,
                        Description = examples.Description,
                        Tags = examples.Tags.Select(t => t.Name).ToList(),
                        Title = examples.Name
                    };
                    
                    e.TitleHash = RecalculateTitleHash(e.Title, scenario.TitleHash);
                    
                    // There may be no table header and no table body defined in the scenario outline.
                    // The table header can be skipped, in this case, tableheader is null
                    // Please read https://docs.cucumber.io/gherkin/reference/#scenario-outline
                    // and https://docs.cucumber.io/gherkin/reference/#examples

                    if (examples.TableHeader?.Cells != null)
                    {
                        e.Table.Header.Cells.AddRange(examples.TableHeader.Cells.Select(c => c.Value).ToList());
                    }
                    // A missing table body is null here, and GetTableRowData turns it into no
                    // rows.
                    e.Table.TableRows.AddRange(GetTableRowData(examples.TableBody));
                    scenario.Examples.Add(e);
                }
            }

            return scenario;
        }

        /// <summary>
        /// Whitespace-only content skips the Gherkin parser and returns a document with no feature,
        /// which Parse replaces with a placeholder. Otherwise a matcher built from the default
        /// language resolves keywords through SpecFlow's dialect provider, and a new reader per
        /// file feeds the shared parser.
        /// </summary>
        private GherkinDocument ParseFeatureFileContent(string featureFileContent, string defaultLanguage)
        {
            if (string.IsNullOrWhiteSpace(featureFileContent))
            {
                return new GherkinDocument(null, new Comment[0]);
            }

            var matcher = new TokenMatcher(new SpecFlowGherkinDialectProvider(defaultLanguage));

            var reader = new StringReader(featureFileContent);
            return _gherkinParser.Parse(new TokenScanner(reader), matcher);
        }

        /// <summary>
        /// Skips documents without a feature. All validators run and their errors are gathered
        /// first; a single error is rethrown as it is, and several are wrapped in an
        /// AggregateException, so callers must handle either type.
        /// </summary>
        private void CheckSemanticErrors(GherkinDocument document)
        {
            if (document.Feature == null) return;
            var errors = semanticValidators
                        .SelectMany(x => x.Validate(document.Feature))
                        .ToList();

            if (errors.Count == 1)
            {
                throw errors[0];
            }
            else if (errors.Count > 1)
            {
                throw new AggregateException(errors);
            }
        }
    }
}
