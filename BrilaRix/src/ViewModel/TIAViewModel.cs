/*
 * Keeps an editable list of Tia606B entries and turns it into document labels. Add, update and
 * delete move data between the list and CurrentTia606B, an edit buffer separate from the stored
 * items. The DevExpress POCO change hooks load a clone of each newly selected item into that
 * buffer and keep IsUpdateValid true only while IsValid holds and an item is selected.
 * FillWithContent tokenizes and evaluates each entry's pattern, and GetString flattens the result.
 * An nx range then expands into one numbered label per value, and those labels are recorded as a
 * group in the document.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model.Tia;
using BrilaRix.Runtime;
using BrilaRix.Model.DocumentNs;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class TIAViewModel : IDataGenerator
    {
        /// <summary>
        /// GetString turns an nx variable into a RangeToken only while this is null.
        /// </summary>
        private string parameterType;
        public virtual ObservableCollection<Tia606B> Tia606Bs { get; set; }
        public virtual Tia606B SelectedTia606B { get; set; }
        /// <summary>
        /// Edit buffer: the methods below always assign it a newly built or cloned object rather
        /// than a list item.
        /// </summary>
        public virtual Tia606B CurrentTia606B { get; set; }
        public virtual bool IsValid { get; set; }

        /// <summary>
        /// Called after IsValid changes; IsUpdateValid is also recomputed after the selection
        /// changes.
        /// </summary>
        public void  OnIsValidChanged()
        {
            // For example, IsValid true with no selection gives false.
            IsUpdateValid = IsValid && SelectedTia606B != null;
        }

        /// <summary>
        /// The POCO proxy calls this after each selection change, so both setting and clearing the
        /// selection re-evaluate IsUpdateValid.
        /// </summary>
        public void OnSelectedTia606BChanged()
        {
            OnIsValidChanged();
        }

        public virtual bool IsUpdateValid { get; set; }

        public TIAViewModel()
        {
            Tia606Bs = new ObservableCollection<Tia606B>();
            CurrentTia606B = new Tia606B();
        }

        /// <summary>
        /// Appends the buffer as a new entry. It then starts a fresh buffer that keeps the template
        /// fields but not Values, and clears the selection so IsUpdateValid drops to false.
        /// </summary>
        public void AddTia()
        {
            Tia606B newTia = (Tia606B) CurrentTia606B.Clone();
            Tia606Bs.Add(newTia);
            CurrentTia606B = new Tia606B
            {
                Standard = newTia.Standard,
                ClassName = newTia.ClassName,
                Identifier = newTia.Identifier,
                Pattern = newTia.Pattern
            };
            SelectedTia606B = null;
        }

        /// <summary>
        /// Replaces the selected entry at its own index, which keeps the list order. Does nothing
        /// when the selection is null or not in the list, since IndexOf then gives -1.
        /// </summary>
        public void UpdateTia()
        {
            int index = Tia606Bs.IndexOf(SelectedTia606B);
            if (index != -1)
            {
                Tia606Bs.Remove(SelectedTia606B);
                Tia606B newTia = (Tia606B) CurrentTia606B.Clone();
                Tia606Bs.Insert(index, newTia);
                // Setting the selection runs OnSelectedTia606BChanging, which sets IsValid; the
                // next line gives the buffer its own clone of the new item.
                SelectedTia606B = newTia;
                CurrentTia606B = (Tia606B) newTia.Clone();
            }
        }

        public void DeleteTia()
        {
            if (SelectedTia606B != null)
            {
                // The buffer is built from the deleted entry's template fields before removal, so
                // a similar entry can be re-added; Values is not carried over.
                Tia606B updated = new Tia606B
                {
                    Standard = SelectedTia606B.Standard,
                    ClassName = SelectedTia606B.ClassName,
                    Identifier = SelectedTia606B.Identifier,
                    Pattern = SelectedTia606B.Pattern
                };
                Tia606Bs.Remove(SelectedTia606B);
                CurrentTia606B = updated;
            }
        }

        public void DeleteAllTia()
        {
            // Only the list is cleared; the selection and buffer keep their values.
            Tia606Bs.Clear();
        }
        /// <summary>
        /// Runs before the selection changes. Deselecting with null leaves the buffer and IsValid
        /// as they are.
        /// </summary>
        public void OnSelectedTia606BChanging(Tia606B newTia)
        {
            if (newTia != null)
            {
                Tia606B clone = (Tia606B)newTia.Clone();
                IsValid = true;
                CurrentTia606B = clone;
            }
        }

        public Document FillWithContent(Document document)
        {
            // Labels are replaced outright, while range groups are appended to any Groups the
            // document already holds.
            document.Labels = GenerateLabels(document);
            return document;
        }

        private List<Label> GenerateLabels(Document document)
        {
            List<Label> labels = new List<Label>();
            // Counts the labels produced so far across all entries, so group indices point at
            // positions in the returned list.
            int i = 0;

            foreach (Tia606B tia606B in Tia606Bs)
            {
                // The pattern is tokenized and evaluated with this entry's Values, then flattened
                // depth-first into the tokens that belong in the text.
                List<string> items = Tia606BManager.Instance.GetTokens(tia606B.Pattern);
                Expression expression = Tia606BManager.Instance.EvaluateExpression(items, tia606B.Values);
                List<IToken> stringTokens = new List<IToken>();
                GetString(expression, expression, stringTokens);
                // Only the first RangeToken becomes the numbered part; the tokens before and after
                // it form the prefix and suffix.
                RangeToken rangeToken = stringTokens.FirstOrDefault(item => item is RangeToken) as RangeToken;
                if (rangeToken != null)
                {
                    int index = stringTokens.IndexOf(rangeToken);
                    // For tokens A, -, range(1,3), the prefix is "A-" and the suffix is empty,
                    // giving labels A-01, A-02 and A-03.
                    string prefix = stringTokens.GetRange(0, index).Cast<Token>().Aggregate(string.Empty, (current, token) => current + token.Value);
                    string suffix = string.Empty;
                    if (index != stringTokens.Count - 1)
                    {
                        suffix = stringTokens.GetRange(index + 1, stringTokens.Count - 1 - index).Cast<Token>().Aggregate(string.Empty, (current, token) => current + token.Value);
                    }

                    // When both ends are set, one label is made per integer from start to end
                    // inclusive, and all of them go into a new group.
                    if (!string.IsNullOrEmpty(rangeToken.StartRange) && !string.IsNullOrEmpty(rangeToken.EndRange))
                    {
                        if (document.Groups == null)
                        {
                            document.Groups = new List<Group>();
                        }

                        Group group = new Group();
                        document.Groups.Add(group);
                        IList<int> idxs = new List<int>();
                        // int.Parse throws on non-numeric bounds. If start exceeds end, the group
                        // still gets added but its index array is empty.
                        for (int j = int.Parse(rangeToken.StartRange); j <= int.Parse(rangeToken.EndRange); j++)
                        {
                            Label label = CreateLabelWithContent(prefix, suffix, j);
                            labels.Add(label);
                            idxs.Add(i);
                            i++;
                        }

                        group.LabelIdxs = idxs.ToArray();
                    }
                    else if (!string.IsNullOrWhiteSpace(rangeToken.StartRange))
                    {
                        // Start only: a single numbered label, outside any group.
                        Label label = CreateLabelWithContent(prefix, suffix, int.Parse(rangeToken.StartRange));
                        labels.Add(label);
                        i++;
                    }
                    else
                    {
                        // Neither end set: prefix plus suffix with no number.
                        Label label = CreateLabelWithContent(prefix, suffix);
                        labels.Add(label);
                        i++;
                    }
                }
                else
                {
                    // No range: the whole flattened token list becomes one label's text.
                    string content = stringTokens.Cast<Token>().Aggregate(string.Empty, (current, token) => current + token.Value);
                    labels.Add(CreateLabelWithContent(content));
                    i++;
                }
            }

            return labels;
        }

        /// <summary>
        /// Builds a label holding one paragraph that contains one text part: the prefix, an
        /// optional number, then the suffix.
        /// </summary>
        private Label CreateLabelWithContent(string prefix, string suffix = "", int? number = null)
        {
            TextPart textContent = new TextPart();
            textContent.Text = prefix;
            if (number != null)
            {
                // D2 pads to at least two digits, so 7 becomes "07" while 123 stays "123".
                string textNumber = number.Value.ToString("D2");
                textContent.Text += textNumber.Length < 2 ? "0" + textNumber : textNumber;
            }

            textContent.Text += suffix;
            Paragraph paragraph = new Paragraph
            {
                Content = new List<ContentItem>()
            };
            paragraph.Content.Add(textContent);
            Label label = new Label
            {
                InlineContent = new List<ContentItem>
                {
                    paragraph
                }
            };
            return label;
        }

        /// <summary>
        /// Recurses depth-first, appending tokens to result in tree order; rootExpression is passed
        /// along unchanged.
        /// </summary>
        public void GetString(IToken token, Expression rootExpression, List<IToken> result)
        {
            switch (token)
            {
                case Expression expressionType:
                    foreach (IToken child in ((Expression)token).Children)
                    {
                        GetString(child, rootExpression, result);
                    }
                    break;
                case VariableToken variableToken:
                    string name = variableToken.Name;
                    // Other variables are kept only with a non-blank value. ny is never emitted
                    // itself, and nx becomes a range marker.
                    if (!name.Equals("nx") && !name.Equals("ny"))
                    {
                        if (!string.IsNullOrWhiteSpace(variableToken.Value))
                            result.Add(variableToken);
                    }
                    else if (parameterType == null && name.Equals("nx"))
                    {
                        RangeToken rangeToken = new RangeToken
                        {
                            StartRange = variableToken.Value
                        };
                        // The end is read from the second child of nx's parent, cast as an
                        // expression whose first child is a variable; with one child only the
                        // start is set.
                        if (variableToken.Parent.Children.Count > 1)
                        {
                            VariableToken endRangeVariable = (VariableToken)((Expression)variableToken.Parent.Children[1]).Children[0];
                            rangeToken.EndRange = endRangeVariable.Value;
                        }

                        result.Add(rangeToken);
                    }
                    break;
                case LiteralToken literalToken:
                    // A literal is kept when every sibling variable has a value, or when it sits
                    // directly in the ROOT expression. This drops the separators around an empty
                    // optional part.
                    if (AllVariablesHaveValues(literalToken.Parent.Children.Where(x => x is VariableToken)) || "ROOT".Equals(((Expression)token.Parent).Type))
                        result.Add(literalToken);
                    break;
            }
        }

        private bool AllVariablesHaveValues(IEnumerable<IToken> tokens)
        {
            // All returns true for an empty sequence, so literals with no sibling variables pass.
            return tokens.Cast<VariableToken>().All((VariableToken varToken) => !string.IsNullOrWhiteSpace(varToken.Value));
        }
    }

    /// <summary>
    /// Marker that GetString puts in place of nx. It holds the bounds as strings for GenerateLabels
    /// to parse, and GetString sets neither Parent nor Children.
    /// </summary>
    public class RangeToken : IToken
    {
        public string StartRange { get; set; }
        public string EndRange { get; set; }
        public IToken Parent { get; set; }
        public List<IToken> Children { get; set; }
    }
}
