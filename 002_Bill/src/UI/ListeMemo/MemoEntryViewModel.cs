/*
 * Wraps one list entry for display in a list. The constructor copies the entry's text, server id
 * and order, then builds a visible name and an optional complement through FormatText. For memo
 * entries it also reads origin metadata to build a caption and set the expired and navigable
 * flags. Selection is stored on the wrapped entry, and the selection, complement and reordering
 * setters also raise change events for the visibility properties derived from them, so a bound
 * view refreshes these together.
 */
using System;
using System.ComponentModel;

using Bill.Data;
using Bill.Extensions;
using Bill.Models.Liste;

namespace Bill.UI.ListeMemo
{
    /// <summary>
    /// Klasa koja se koristi da prikaže podatke u Manageru
    /// </summary>
    public class MemoEntryViewModel : IMemoEntry, INotifyPropertyChanged
    {
        // flag used to detect reordering mode of a list to hide other UI elements
        private bool _isReordoring;
        // visible string of an item
        private string _entryName;
        // additional visible info string of an item
        private string _entryComplement;
        // flag used to show additional info in list
        private bool _isEntryComplementInitiallyVisible;

        public ExpMemoMetadata MemoMetadata { get; private set; }

        public IListeMemoEntry Entry { get; set; }

        public string RawText { get; set; }

        public string OriginText { get; set; }

        public bool IsExpired { get; private set; }

        public bool IsNavigable { get; private set; }

        public int Ordre { get; private set; }

        public bool IsSelected
        {
            get
            {
                // Reads straight through to the wrapped entry, so Entry must be set before this is
                // used.
                return this.Entry.IsMarked;
            }
            set
            {
                if (this.Entry.IsMarked != value)
                {
                    this.Entry.IsMarked = value;
                    this.RaisePropertyChanged("IsSelected");
                    // These properties are computed from IsSelected, so they are announced
                    // together with it.
                    this.RaisePropertyChanged("IsEntryVisible");
                    this.RaisePropertyChanged("IsEntryComplementNormalVisible");
                    this.RaisePropertyChanged("IsEntryComplementStrikethroughVisible");
                }
            }
        }

        public string EntryName
        {
            get
            {
                return _entryName;
            }
            set
            {
                if(_entryName != value)
                {
                    _entryName = value;
                    RaisePropertyChanged("EntryName");
                }
            }
        }

        public string EntryComplement
        {
            get
            {
                return _entryComplement;
            }
            set
            {
                if(_entryComplement != value)
                {
                    _entryComplement = value;
                    // Recomputed on every change; a null or empty complement hides it in both the
                    // normal and the strikethrough style.
                    _isEntryComplementInitiallyVisible = !string.IsNullOrEmpty(_entryComplement);
                    RaisePropertyChanged("EntryComplement");
                    RaisePropertyChanged("IsEntryComplementNormalVisible");
                    RaisePropertyChanged("IsEntryComplementStrikethroughVisible");
                }
            }
        }

        /// <summary>
        /// With a complement such as "2 kg", exactly one of the two styles is visible: normal while
        /// unselected, strikethrough once selected.
        /// </summary>
        public bool IsEntryComplementNormalVisible
        {
            get
            {
                if (!_isEntryComplementInitiallyVisible)
                {
                    return false;
                }
                return !IsSelected;
            }
        }

        public bool IsEntryComplementStrikethroughVisible
        {
            get
            {
                if (!_isEntryComplementInitiallyVisible)
                {
                    return false;
                }
                return IsSelected;
            }
        }

        public bool IsReordering
        {
            get
            {
                return _isReordoring;
            }
            set
            {
                // There is no equality check here, so the events are raised even when the value
                // does not change.
                _isReordoring = value;
                RaisePropertyChanged("IsReordering");
                RaisePropertyChanged("IsEntryVisible");
            }
        }

        public bool IsEntryVisible
        {
            get
            {
                // The entry is hidden while the list is being reordered, and also while it is
                // marked.
                return !IsReordering && !IsSelected;
            }
        }

        public long IdServer { get; set; }

        public MemoEntryViewModel(IListeMemoEntry entry)
        {
            // Entry is assigned first because FormatText reads from it.
            Entry = entry;
            RawText = entry.ExpressionOrigine;
            FormatText();
            IdServer = entry.ServerId;
            Ordre = entry.Ordre;
            // Only ExpMemo entries carry metadata; for other entries MemoMetadata and OriginText
            // stay null.
            if (entry is ExpMemo memoEntry)
            {
                ProcessMetadata(memoEntry.GetMetadata());
            }
        }

        /// <summary>
        /// Metoda koja obrađuje metapodatke entrija
        /// </summary>
        /// <param name="memoMetadata">Metapodatak entrija</param>
        private void ProcessMetadata(ExpMemoMetadata memoMetadata)
        {
            // Null metadata returns early, leaving MemoMetadata, OriginText and both flags unset.
            if (memoMetadata == null)
            {
                return;
            }
            var innerText = string.Empty;
            var innerSubText = string.Empty;
            switch (memoMetadata.Origin)
            {
                case "Prospectus":
                case "Le marché":
                case "Bon":
                    // Without an expiration date these origins produce empty texts, so OriginText
                    // ends up as a single space and neither flag is set.
                    if (!memoMetadata.ExpirationDate.HasValue)
                    {
                        break;
                    }
                    innerSubText = memoMetadata.Origin + ",";
                    // Only the date parts are compared, so an entry expiring today is still valid
                    // and navigable, while one that expired yesterday is marked expired.
                    if (memoMetadata.ExpirationDate.Value.Date < DateTime.Now.Date)
                    {
                        innerText = string.Format(TextResources.ListeMemo_General_Expiration, memoMetadata.ExpirationDate.Value.Date.ToFormattedShortDate());
                        IsExpired = true;
                    }
                    else
                    {
                        innerText = string.Format(TextResources.ListeMemo_General_Valide, memoMetadata.ExpirationDate.Value.Date.ToFormattedShortDate());
                        IsNavigable = true;
                    }
                    break;
                // Product origins show "Réf." followed by the Ean and are always navigable, even
                // when the Ean is empty.
                case "Ma sélection":
                case "Info produit":
                    innerSubText = "Réf.";
                    innerText = memoMetadata.Ean;
                    IsNavigable = true;
                    break;
            }
            MemoMetadata = memoMetadata;
            // Origins that match no case reach this line with both texts empty, which gives a
            // single space.
            OriginText = innerSubText + " " + innerText;
        }

        /// <summary>
        /// Prilagodba teksta za prikaz u managerskoj listi
        /// </summary>
        private void FormatText()
        {
            // The search expression is preferred, and the original expression is used when it is
            // null or empty.
            var innerText = string.IsNullOrEmpty(Entry.ExpressionRecherche) ? Entry.ExpressionOrigine : Entry.ExpressionRecherche;
            if (string.IsNullOrEmpty(Entry.ExpressionComplement))
            {
                EntryName = innerText;
            }
            else
            {
                EntryName = innerText;
                // Only one leading space is removed, so "  x" becomes " x".
                EntryComplement = Entry.ExpressionComplement.StartsWith(" ") ? Entry.ExpressionComplement.Substring(1) : Entry.ExpressionComplement;
            }
        }

        #region INotifyPropertyChanged definition

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising before any subscriber attaches harmless, for
            // example during construction.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
