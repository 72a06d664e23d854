using System.Collections.Generic;

namespace Pritatia
{
    /// <summary>
    /// A named set of stability criteria (named after its source, e.g. a rule book). Default sets
    /// come with the plug-in and are not edited.
    /// </summary>
    public class CriteriaSet : CriteriaSetBase
    {
        private string name = string.Empty;
        private readonly List<Criteria> criteria = new List<Criteria>();

        public CriteriaSet()
        {
        }

        public CriteriaSet(string name, bool isDefault)
        {
            this.name = name ?? string.Empty;
            Default = isDefault;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>Same as <see cref="Name"/>: a set is named after its source.</summary>
        public string Source
        {
            get { return name; }
        }

        /// <summary>True for a set that comes with the plug-in.</summary>
        public bool Default { get; set; }

        public IList<Criteria> CriteriaList
        {
            get { return criteria; }
        }

        /// <summary>The criteria as the limits dialog edits them.</summary>
        public IList<Criterion> Criteria
        {
            get
            {
                List<Criterion> list = new List<Criterion>();
                foreach (Criteria item in criteria)
                    list.Add(item as Criterion);
                return list;
            }
        }

        /// <summary>Appends a criterion.</summary>
        public void CreateCriteria(CriterionBase criterion)
        {
            Criteria item = criterion as Criteria;
            if (item != null)
                criteria.Add(item);
        }

        /// <summary>Inserts a criterion at an index (appends past the end).</summary>
        public void SetCriteria(int index, Criteria criterion)
        {
            if (criterion == null)
                return;
            if (index < 0 || index > criteria.Count)
                criteria.Add(criterion);
            else
                criteria.Insert(index, criterion);
        }

        public void RemoveCriteriaAt(int index)
        {
            if (index >= 0 && index < criteria.Count)
                criteria.RemoveAt(index);
        }

        public void RemoveCriteria(Criteria criterion)
        {
            criteria.Remove(criterion);
        }

        public void SetSource(string source)
        {
            if (!string.IsNullOrEmpty(source))
                name = source;
        }

        public void Rename(string newName)
        {
            SetSource(newName);
        }

        public override string GetName()
        {
            return name;
        }

        public override IList<CriterionBase> GetCriteria()
        {
            return new List<CriterionBase>(criteria);
        }

        public override List<string> GetDescriptions()
        {
            List<string> names = new List<string>();
            foreach (Criteria item in criteria)
                names.Add(item.Description);
            return names;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
