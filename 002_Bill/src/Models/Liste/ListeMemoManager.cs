/*
 * Keeps a memo list of text entries in a local cache, mirrors it to a remote synchronization API,
 * and fetches entry suggestions from the same API. Each edit changes the in-memory _list, then
 * ContentHasChangedAsync writes it under the local key, notifies listeners and attempts a sync. A
 * sync compares the current list with the last server-confirmed copy stored under the remote key
 * and posts the differences. On success it stores the server's list under both keys, with the
 * epoch as modification date. Entries the server has not seen carry negative ServerIds, and
 * deleted entries it has seen wait in _removed. InitializeAsync loads the cache, gets the API
 * token and registers the account message handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.Services;
using Bill.Models.Services;
using System.Linq;
using System.Collections.Concurrent;
using Bill.Extensions;
using Newtonsoft.Json;
using Bill.Helpers;
using Bill.Tools.Framework;
using GalaSoft.MvvmLight.Messaging;
using static Bill.Tools.Messages.Msg;
using Bill.Core;
using Bill.Data;

namespace Bill.Models.Liste
{
    // used for serializability issue
    public class MemoData
    {
        /// <summary>
        /// Backing fields whose setters below turn a null value, such as a null LIST in cached
        /// JSON, into an empty instance, so List and Removed never return null.
        /// </summary>
        private ListeMemo _list;
        private List<ExpMemo> _removed;

        /// <summary>
        /// The epoch here means no local change since the last server write or clear; WriteAsync
        /// sets UtcNow only for local edits.
        /// </summary>
        [JsonProperty( PropertyName = "DATE" )]
        public DateTime LastModifDate { get; set; }

        [JsonProperty( PropertyName = "LIST" )]
        public ListeMemo List
        {
            get => _list;
            set
            {
                _list = value;
                if( _list == null )
                {
                    _list = new ListeMemo();
                }
            }
        }

        [JsonProperty( PropertyName = "REMOVED" )]
        public List<ExpMemo> Removed
        {
            get => _removed;
            set
            {
                _removed = value;
                if( _removed == null )
                {
                    _removed = new List<ExpMemo>();
                }
            }
        }

        /// <summary>
        /// Starts as an empty snapshot marked unmodified, which is also what ReadAsync returns when
        /// reading fails.
        /// </summary>
        public MemoData()
        {
            LastModifDate = ListeMemoManager.UnixOriginDate;
            List = new ListeMemo();
            Removed = new List<ExpMemo>();
        }
    }
    /// <summary>
    /// Process-wide manager reached only through Shared; the private constructor prevents other
    /// instances.
    /// </summary>
    public class ListeMemoManager
    {
        /// <summary>
        /// Filter for GetExpressions: marked entries, unmarked entries, or all of them.
        /// </summary>
        public enum MemoSelectionState
        {
            SELECTED,
            NOT_SELECTED,
            BOTH
        }

        /// <summary>
        /// Outcome of one SynchronizeAsync pass. ProcessSynchronizationAsync picks its next step
        /// from it, and NO_BASE_URL_DEFINED, RESPONSE_ERROR and BAD_RESPONSE_CONTENT lead to no
        /// action, so local changes stay until a later sync.
        /// </summary>
        private enum SynchronizationStatus
        {
            OK,

            EXPRESSION_MAX,

            NO_BASE_URL_DEFINED,
            TOKEN_IS_MISSING,
            INVALID_TOKEN,

            REQUEST_FAILED,
            RESPONSE_ERROR,
            BAD_RESPONSE_CONTENT,

            ID_OBJ_MEMO_INVALID
        }

        /// <summary>
        /// The local key holds the working list and the remote key the last list confirmed by the
        /// server, which SynchronizeExpressions uses as its comparison baseline.
        /// </summary>
        private static readonly String LOCAL_DATA_KEY_NAME = "ListeMemoLocalData";
        private static readonly String REMOTE_DATA_KEY_NAME = "ListeMemoRemoteData";

        /// <summary>
        /// Base for the millisecond timestamps sent to the server, and the unmodified marker stored
        /// in _lastModifDate.
        /// </summary>
        internal static readonly DateTime UnixOriginDate = new DateTime( 1970, 1, 1 );

        /// <summary>
        /// Double-checked locking: volatile makes the published instance visible to threads that
        /// skip the lock.
        /// </summary>
        private static volatile ListeMemoManager _shared;
        private static object singletonLock = new object();

        /// <summary>
        /// Serializes every ReadAsync and WriteAsync access to the cache entries; with a count of 1
        /// it is a non-reentrant async lock, so neither method may call the other while holding it.
        /// </summary>
        private readonly SemaphoreSlim _fileLock = new SemaphoreSlim( 1 );

        public static ListeMemoManager Shared
        {
            get
            {
                if( _shared == null )
                {
                    lock( singletonLock )
                    {
                        if( _shared == null )
                        {
                            _shared = new ListeMemoManager();
                        }
                    }
                }
                return _shared;
            }
        }

        /// <summary>
        /// Set once RefreshAsync has loaded the cache, through either InitializeCacheAsync or
        /// InitializeAsync.
        /// </summary>
        bool _cacheIsInit;

        /// <summary>
        /// Working list; edits change it before saving, and each WriteAsync then points it at the
        /// object it stored.
        /// </summary>
        public ListeMemo _list;
        /// <summary>
        /// Entries deleted locally whose ServerId is zero or more; they are sent as deletions on
        /// the next sync and emptied when a sync succeeds.
        /// </summary>
        private List<ExpMemo> _removed;
        /// <summary>
        /// UtcNow after a local edit, the epoch after a sync or clear; SynchronizeExpressions turns
        /// it into the date string it sends.
        /// </summary>
        private DateTime _lastModifDate;

        // Auth
        MemoToken _tokenInfo;

        // Observers
        HashSet<IListeMemoListener> _listeners;

        // Suggestion cache (do not empty to save bandwidth)
        Dictionary<string, string[]> _cacheSuggestions;

        // Synchronization tools
        volatile bool _resynchroNeeded;
        /// <summary>
        /// _syncInProgress guards TrySynchronization; a call made while it is set raises
        /// _resynchroNeeded, which ProcessSynchronizationAsync consumes by running one more pass.
        /// </summary>
        volatile bool _syncInProgress;
        /// <summary>
        /// Prevents a second token fetch while one is still waiting on the cache service.
        /// </summary>
        volatile bool _resetTokenInProgress;
        const int ToggleSynchroDelaySeconds = 2; // Amount of seconds between a memo toggle and the synchronization process wake up.
        /// <summary>
        /// Toggle debounce: _toggleSynchronitationPending marks the single call waiting to sync,
        /// and _toggleDelayAsked tells it another toggle arrived so it must wait again.
        /// </summary>
        volatile bool _toggleSynchronitationPending;
        volatile bool _toggleDelayAsked;

        private ListeMemoManager()
        {
            _listeners = new HashSet<IListeMemoListener>();
            _cacheSuggestions = new Dictionary<string, string[]>();
        }
        /// <summary>
        /// Loads the cache only on the first call and reports whether it did; it neither fetches a
        /// token nor syncs.
        /// </summary>
        public async Task<bool> InitializeCacheAsync()
        {
            if( !_cacheIsInit )
            {
                await RefreshAsync();
                _cacheIsInit = true;
                return true;
            }
            return false;
        }
        // must be called at app startup
        public async Task InitializeAsync()
        {
            await RefreshAsync();
            _cacheIsInit = true;
            // Fetches the token and, if it has both a base URL and a value, runs a first sync.
            await ResetTokenAsync();

            // When the account changes and a card number is set, the old token is dropped and the
            // sync baseline cleared. The following pass fails with TOKEN_IS_MISSING,
            // ResetTokenAsync fetches a new token, and every entry is then pushed as changed.
            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, async obj =>
            {
                if( !String.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
                {
                    _tokenInfo = null;
                    await ClearSynchro();
                    await ProcessSynchronizationAsync();
                }
                
            });

            Messenger.Default.Register<FidelityCardDeletedMsg>(this, async obj =>
            {
                _tokenInfo = null;
                // Empties both cache keys with the epoch date; fromSync makes WriteAsync skip its
                // own notification, hence the loop below.
                await WriteAsync( new ListeMemo( true ), new List<ExpMemo>(), true, true );

                foreach( var listener in _listeners )
                {
                    listener.ListSynchronized();
                }
                
            } );
        }

        public void AddListener( IListeMemoListener listener )
        {
            _listeners.Add( listener );
            // Fire-and-forget sync so a newly attached listener receives current server state; one
            // already running is asked to sync again instead.
            Task.Factory.StartNew( async () =>
            {
                await TrySynchronization();
            } );
        }
        public void RemoveListener( IListeMemoListener listener )
        {
            _listeners.Remove( listener );
        }

        /// <summary>
        /// If the cache service returns no token, _tokenInfo stays null and later syncs report
        /// TOKEN_IS_MISSING; with continueWithSync, a token holding both BaseUrl and Token triggers
        /// a sync pass.
        /// </summary>
        async Task ResetTokenAsync( bool continueWithSync = true )
        {
            // Avoid calling multiple time this method
            if( !_resetTokenInProgress )
            {
                _resetTokenInProgress = true;
                _tokenInfo = null;  // Cause of sync issue  
                var tokenSource = new System.Threading.CancellationTokenSource();
                var token = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<MemoToken>( ServiceDescriptor.LISTE_MEMO, tokenSource.Token, true, false );
                _resetTokenInProgress = false;
                if( token != null )
                {
                    _tokenInfo = token;
                    if( continueWithSync && _tokenInfo != null && _tokenInfo.BaseUrl != null && _tokenInfo.Token != null )
                    {
                        await ProcessSynchronizationAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Makes two writes. The first stores an empty list under both keys, removing the sync
        /// baseline. The second restores the previous entries locally only, with the epoch date and
        /// no pending removals, so the next sync matches nothing and sends every entry stamped "0".
        /// </summary>
        async Task ClearSynchro()
        {
            // preserve current list
            var expressionsBefore = _list?.Memo?.Expressions ?? new List<ExpMemo>();
            // clear all
            await WriteAsync( new ListeMemo(), new List<ExpMemo>(), true, true );
            // restore content
            await WriteAsync( new ListeMemo( expressionsBefore, "", "" ), new List<ExpMemo>(), false, true );
        }

        /// <summary>
        /// Reloads the three working fields from the local key; when nothing is stored, it starts
        /// from an empty, unmodified list built with ObjMemo(true).
        /// </summary>
        public async Task RefreshAsync()
        {
            var data = await ReadAsync();
            if( data == null )
            {
                data = new MemoData();
                data.LastModifDate = UnixOriginDate;
                data.List.Memo = new ObjMemo( true );
            }
            _removed = data.Removed;
            _list = data.List;
            _lastModifDate = data.LastModifDate;
        }

        /// <summary>
        /// Stores list.Clone rather than list itself, and afterwards _list refers to that stored
        /// object. fromSync also overwrites the remote baseline and skips listener notification. An
        /// exception is only logged, and the three fields keep their previous values.
        /// </summary>
        async Task WriteAsync( ListeMemo list, List<ExpMemo> removed, bool fromSync = false, bool fromClear = false )
        {
            try
            {
                var listClone = list.Clone<ListeMemo>();
                await _fileLock.WaitAsync();
                var data = new MemoData();
                // A user edit records UtcNow, while a server result or a clear records 1970-01-01,
                // which SynchronizeExpressions later sends as "0".
                data.LastModifDate = fromSync | fromClear ? UnixOriginDate : DateTime.UtcNow;
                data.List = listClone;
                data.Removed = removed;
                await CacheService.Current.AddDataAsync<MemoData>( LOCAL_DATA_KEY_NAME, data );
                if( fromSync )
                {
                    await CacheService.Current.AddDataAsync<MemoData>( REMOTE_DATA_KEY_NAME, data );
                }
                else
                {
                    // Notify listeners
                    foreach( var listener in _listeners )
                    {
                        listener.ListSynchronized();
                    }
                }
                // Affecter les champs de synchro ici
                _lastModifDate = data.LastModifDate;
                _removed = data.Removed;
                _list = data.List;
            }
            catch( Exception ex )
            {
                Logger.WriteLog( ex );
            }
            finally
            {
                _fileLock.Release();
            }
        }

        /// <summary>
        /// Reads the local key, or the remote baseline when remote is true; an exception yields an
        /// empty MemoData instead of propagating.
        /// </summary>
        async Task<MemoData> ReadAsync( bool remote = false )
        {
            try
            {
                await _fileLock.WaitAsync();
                return await CacheService.Current.GetDataIfExistAsync<MemoData>( remote ? REMOTE_DATA_KEY_NAME : LOCAL_DATA_KEY_NAME );
            }
            catch( Exception )
            {
                return new MemoData();
            }
            finally
            {
                _fileLock.Release();
            }
        }

        /// <summary>
        /// Returns a new list, so callers can enumerate it while Expressions is replaced or edited;
        /// SELECTED keeps entries with IsMarked set, NOT_SELECTED keeps the rest.
        /// </summary>
        public IEnumerable<IListeMemoEntry> GetExpressions( MemoSelectionState state = MemoSelectionState.BOTH )
        {
            List<ExpMemo> expressions = _list?.Memo?.Expressions?.ToList() ?? new List<ExpMemo>();
            if( state == MemoSelectionState.BOTH )
            {
                return expressions;
            }
            return ( from expression in expressions where state == MemoSelectionState.SELECTED ? expression.IsMarked : !expression.IsMarked select expression ).ToList();
        }
        /// <summary>
        /// Returns null when index is at or beyond the count; positions follow the current
        /// Expressions order.
        /// </summary>
        public IListeMemoEntry GetExpression( int index )
        {
            if( index >= _list.Memo.Expressions.Count() )
            {
                return null;
            }
            return _list.Memo.Expressions.ToList()[index];
        }

        /// <summary>
        /// Starts the add animation from the given screen point on the current tab before adding,
        /// so it plays even when the add is refused.
        /// </summary>
        public Task AddWithAnimationAsync( string label, long idProduit, Xamarin.Forms.Point originatorAbsoluteLocation, ExpMemoMetadata expressionMemoPayload, string ean = null )
        {
            DependencyService.Get<NavigationService>().GetCurrentTabControl().AnimateAddToListeMemo( originatorAbsoluteLocation );
            return AddNewAsync( label, ean, idProduit, expressionMemoPayload );
        }

        public Task<bool> AddAsync( string label, string ean = null, long? idProduit = default, ExpMemoMetadata expressionMemoPayload = null )
        {
            return AddNewAsync( label, ean, idProduit, expressionMemoPayload );
        }

        /// <summary>
        /// Rejects the add, returning false, when the list is missing, full or the label is blank.
        /// Otherwise it appends an unsynchronized entry and saves and syncs through
        /// ContentHasChangedAsync.
        /// </summary>
        async Task<bool> AddNewAsync( string label, string ean, long? idProduit, ExpMemoMetadata expressionMemoPayload = null )
        {

            DependencyService.Get<NorlavexService>().TagEvent(NorlavexService.TrackEvent.AjoutListeMemo);
            // Without a loaded expression list, the server-error banner is shown instead of
            // adding.
            if ( _list?.Memo?.Expressions == null )
            {
                var msg = TextResources.Commun_Bandeau_ErreurServeur;
                Messenger.Default.Send<DisplayStatusMessage>( new DisplayStatusMessage( msg, DisplayStatusMessage.Severity.Error ) );
                return false;
            }

            // Caps the list at 150 entries: with 149 the add goes through, with 150 it is refused.
            if ( _list.Memo.Expressions.Count() > 149 )
            {
                MessageHelper.DisplayInformation( "Attention", "Votre liste mémo a atteint le nombre maximal d'éléments, vous ne pouvez plus en ajouter de nouveaux.");
                return false;
            }

            if( string.IsNullOrWhiteSpace( label ) )
                return false;

            var tmp = label.Trim();
            if( tmp.Length == 0 )
                return false;

            
            // Ordre -1 sorts the new entry before the positioned ones when SynchronizeExpressions
            // orders by Ordre, so the next sync gives it position 0.
            try
            {
              
                // Store in pending creation export because we don't have anymore id
                var expression = new ExpMemo
                {
                    ServerId = ( _list.Memo.Expressions.Count() != 0 ) ? _list.Memo.Expressions.Min( e => e.ServerId ) : 0,  // *cross fingers* we don't have another pending
                    Ordre = -1,
                    DateModifServer = null,
                    DateModifClient = null,
                    ExpressionOrigine = tmp,
                    ExpressionRecherche = null,
                    ExpressionComplement = null,
                    IdProduit = idProduit?.ToString(),
                    Ean = ean,
                    IsMarked = false
                };
                // Gives the entry a temporary negative id one below the lowest existing id: ids
                // {5, -1, -2} yield -3, while ids {5, 7} or an empty list yield -1. Edits and
                // removals find entries by ServerId, so pending entries need distinct ids;
                // SynchronizeAsync later sends them all as -1.
                if ( expression.ServerId < 0 )
                {
                    expression.ServerId--;
                } 
                else
                {
                    expression.ServerId = -1;
                }
                if ( expressionMemoPayload != null )
				{
                    expression.SetMetadata( expressionMemoPayload );
                }
                try
                {
                    ( (BlockingCollection<ExpMemo>)_list.Memo.Expressions ).Add( expression );
                }
                catch (Exception e)
                {
                    Logger.WriteLog( e );
                }
                // Saves locally and tries a sync; true is returned even when the sync is only
                // queued.
                await ContentHasChangedAsync();
            }
            catch( Exception )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Renames the stored entry that has the same ServerId, clearing its search and complement
        /// texts. A blank or unchanged label, or an unknown entry, does nothing; Single relies on
        /// ServerIds being unique.
        /// </summary>
        public Task UpdateExpression(IListeMemoEntry entry, string newLabel )
        {
            var expression = (ExpMemo)entry;

            var tmp = newLabel.Trim();
            // check it's not an empty string
            if( tmp.Length == 0 )
            {
                return Task.CompletedTask;
            }
            // check we have the expression && check if it is modified from last entry
            if( !_list.Memo.Expressions.Any( e => e.ServerId == expression.ServerId ) || expression.ExpressionOrigine == tmp )
            {
                return Task.CompletedTask;
            }
            _list.Memo.Expressions.Single( e => e.ServerId == expression.ServerId ).ExpressionOrigine = tmp;
            _list.Memo.Expressions.Single( e => e.ServerId == expression.ServerId ).ExpressionComplement = null;
            _list.Memo.Expressions.Single( e => e.ServerId == expression.ServerId ).ExpressionRecherche = null;
            // Update obj inside expression list
            return ContentHasChangedAsync();
        }

        /// <summary>
        /// Drops the entry with the same ServerId from Expressions, records it for deletion if the
        /// server knows it, then saves and syncs.
        /// </summary>
        public async Task RemoveExpression(IListeMemoEntry entry )
        {
            var expression = (ExpMemo)entry;
            // check we have the expression
            if( !_list.Memo.Expressions.Any( e => e.ServerId == expression.ServerId ) )
            {
                return;
            }
            // Remove in expression list
            _list.Memo.Expressions = _list.Memo.Expressions.Where( e => e.ServerId != expression.ServerId );
            // if not already synchronized, add this object inside removed objects
            if( expression.ServerId > -1 )
            {
                // An id of zero or more was issued by the server, so the deletion must be sent;
                // negative-id entries never reached the server and simply disappear.
                _removed.Add( expression );
            }
            await ContentHasChangedAsync();
        }
        /// <summary>
        /// Copies IsMarked from entry to the stored entry, then debounces the sync. The first
        /// caller waits in 2-second steps until one step passes with no further toggle, while later
        /// callers only set _toggleDelayAsked and return. Toggles at 0 s and 1.5 s give a single
        /// sync near 4 s.
        /// </summary>
        public async Task ToggleExpressionsAsync(IListeMemoEntry entry )
        {
            // Set before the lookup, so even a call for an unknown entry lengthens the wait.
            _toggleDelayAsked = true; // During a user delay ask, we must reset the timer process!
            var expression = (ExpMemo)entry;
            // check we have the expression
            if( !_list.Memo.Expressions.Any( e => e.ServerId == expression.ServerId ) )
            {
                return;
            }
            try
            {
                _list.Memo.Expressions.Single( e => e.ServerId == expression.ServerId ).IsMarked = expression.IsMarked;
            }
            catch( Exception e )
            {
                Logger.WriteLog( e.Message );
            }

            // Another call is already waiting; the flag set above makes it wait one more period.
            if( _toggleSynchronitationPending )
            {
                return;
            }
            _toggleSynchronitationPending = true;
            try
            {
                while( _toggleDelayAsked )
                {
                    _toggleDelayAsked = false;
                    // Give chance to the timer to count down, wait until no more user wants to cancel the timer!
                    await Task.Delay( System.TimeSpan.FromSeconds( ToggleSynchroDelaySeconds ) );
                }
                // Time is done and no more user requests; synchronize
                await ContentHasChangedAsync();
            }
            finally
            {
                // Cleared in finally even if saving throws, so later toggles can start a new wait.
                _toggleSynchronitationPending = false;
            }
        }

        public async Task SelectAllAsync()
        {
            await ChangeAllExpressionsSelectionState( true );
        }

        public async Task DeselectAllAsync()
        {
            await ChangeAllExpressionsSelectionState( false );
        }

        /// <summary>
        /// Sets IsMarked on every entry; forLocalPurge skips saving and syncing, leaving the change
        /// in memory only.
        /// </summary>
        async Task ChangeAllExpressionsSelectionState( Boolean isSelected, Boolean forLocalPurge = false)
        {
            List<int> selectedIndexes = new List<int>();
            int index = 0;
            if (_list?.Memo?.Expressions != null)
            {
                foreach (ExpMemo item in _list.Memo.Expressions)
                {
                    item.IsMarked = isSelected;
                    selectedIndexes.Add(index);
                    index++;
                }
                if (!forLocalPurge)
                {
                    await ContentHasChangedAsync();
                }
            }
        }
        
        /// <summary>
        /// Removes all marked entries, queues the server-known ones for deletion, and saves once;
        /// with nothing marked it does nothing.
        /// </summary>
        public async Task RemoveSelectedExpressions()
        {
            List<int> selectedIndexes = new List<int>();
            int index = 0;
            foreach ( ExpMemo item in _list.Memo.Expressions )
            {
                if (item.IsMarked)
                {
                    selectedIndexes.Add(index);
                }
                index++;
            }
            if ( selectedIndexes.Count > 0 )
            {
                // Removing from the highest index down keeps lower indexes valid. With marked
                // entries at 1 and 3 of [a,b,c,d], index 3 goes first giving [a,b,c], then index 1
                // giving [a,c]; in ascending order, index 3 would no longer exist.
                selectedIndexes.Reverse();
                foreach(var matchingItem in selectedIndexes )
                {
                    
                    ExpMemo itemToRemove = _list.Memo.Expressions.ToList()[matchingItem];
                    _list.Memo.Expressions = _list.Memo.Expressions.Where( e => e != itemToRemove ).ToList();
                    // Only entries the server knows, with a ServerId of zero or more, are queued
                    // as deletions.
                    if ( itemToRemove.ServerId > -1 )
                    {
                        _removed.Add(itemToRemove );
                    }
                }
                await ContentHasChangedAsync();
            }
        }
        

        /// <summary>
        /// Returns the TrySynchronization result, which is false when the sync was only queued
        /// behind a running one.
        /// </summary>
        public async Task<bool> ContentHasChangedAsync()
        {
            await WriteAsync( _list, _removed );
            return await TrySynchronization();
        }

        /// <summary>
        /// Runs at most one sync at a time. A call made during a sync is turned into a single
        /// follow-up pass and returns false, and a completed pass returns true.
        /// </summary>
        public async Task<bool> TrySynchronization()
        {
            // Prevent to evaluate multiple time if sync is needed during an existing remote calling
            if( _resynchroNeeded && _syncInProgress )
            {
                return false;
            }

            if( _syncInProgress ) // last synchro launch just after the current one
            {
                _resynchroNeeded = true;
                return false;
            }

            // The flag is cleared in finally, so a throwing sync does not block all later calls.
            try
            {
                _syncInProgress = true;
                await ProcessSynchronizationAsync();
            }
            finally
            {
                _syncInProgress = false;
            }
            return true;
        }

        /// <summary>
        /// Runs one SynchronizeAsync pass and acts on its status. It recurses for a queued resync
        /// and for an invalid memo id, and renews the token for token errors, after which
        /// ResetTokenAsync syncs again.
        /// </summary>
        private async Task ProcessSynchronizationAsync( bool _needToRenewIdObjMemo = false )
        {
                var result = await SynchronizeAsync( _needToRenewIdObjMemo );
                if ( result == SynchronizationStatus.OK || result == SynchronizationStatus.EXPRESSION_MAX )
                {
                    // A queued request makes this pass start another one before refreshing, so
                    // listeners are notified once, after the last pass.
                    if( _resynchroNeeded )
                    {
                        _resynchroNeeded = false;
                        await ProcessSynchronizationAsync();
                        return;
                    }
                    // Reloads the fields from the local key: after OK this is the server list just
                    // stored, and after EXPRESSION_MAX it is the unchanged local list.
                    await RefreshAsync();
                    foreach( var listener in _listeners )
                    {
                        listener.ListSynchronized();
                    }
                    // The server refused some entries; the choice to drop them is offered only
                    // while ListeMemoView is the last navigation, and otherwise nothing is shown.
                    if( result == SynchronizationStatus.EXPRESSION_MAX )
                    {
                        var mainPageNavigationRoot = DependencyService.Get<NavigationService>().GetLastNavigation();
                        if( mainPageNavigationRoot == typeof( Bill.UI.ListeMemo.ListeMemoView ).ToString() )
                        {
                            ThreadHelper.InvokeOnUIThread( async () =>
                            {
                                var removeLocally = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                                    TextResources.ListeMemo_General_Attention,
                                    TextResources.ListeMemo_General_PopUpSuppressionLocal,
                                    TextResources.Commun_PopUp_OK,
                                    TextResources.Commun_PopUp_Annuler );
                                if( removeLocally )
                                {
                                    // Only the entries the server refused (never given an id) go.
                                    _list.Memo.Expressions = _list.Memo.Expressions.Where( e => e.ServerId > -1 ).ToList();
                                    await ContentHasChangedAsync();
                                }
                                else
                                {
                                    // Keeping them shows a not-synced warning; they stay in the
                                    // list and are sent again on the next sync.
                                    Messenger.Default.Send<DisplayStatusMessage>( new DisplayStatusMessage( TextResources.ListeMemo_Bandeau_NonSync,
                                        Bill.Tools.Messages.Msg.DisplayStatusMessage.Severity.Warning ) );
                                }
                            } );
                        }
                    }
                }
                else if( result == SynchronizationStatus.INVALID_TOKEN || result == SynchronizationStatus.TOKEN_IS_MISSING )
                {
                    // ResetTokenAsync runs a new sync once a complete token arrives.
                    _tokenInfo = null;
                    await ResetTokenAsync();
                }
                else if (result == SynchronizationStatus.ID_OBJ_MEMO_INVALID )
                {
                    // Retries with the renew flag, which makes SynchronizeAsync send no memo id
                    // and a "0" date.
                    await ProcessSynchronizationAsync( true );
                }
        }
        /// <summary>
        /// Builds the payload, posts it to BaseUrl + /Memo/Synchroniser and maps the reply to a
        /// status. Only an OK reply changes the cache, replacing both keys with the server's list
        /// and emptying the removals.
        /// </summary>
        private async Task<SynchronizationStatus> SynchronizeAsync( bool _needToRenewIdObjMemo = false )
        {
            if( _tokenInfo == null || _tokenInfo.Token == null )
            {
                return SynchronizationStatus.TOKEN_IS_MISSING;
            }
            if( _tokenInfo.BaseUrl == null )
            {
                return SynchronizationStatus.NO_BASE_URL_DEFINED;
            }

            MemoSyncResult result = null;

            // Generate json payload to synchronize 
            var payload = ( await SynchronizeExpressions() ).Clone<ListeMemo>();
            // On ID_OBJ_MEMO_INVALID retries, the payload carries no Id or IdExt and a "0" date.
            if ( _needToRenewIdObjMemo )
            {
                payload.Id = null;
                payload.Memo.DateDerniereModif = "0";
                payload.Memo.IdExt = null;
            }
            // Every negative id becomes -1, and the Replace below removes the serialized
            // "iIdExp":-1, text, so new entries reach the server without an id; it matches only
            // when that property is followed by a comma.
            foreach ( var expression in payload.Memo.Expressions )
            {
                if ( expression.ServerId < 0 )
                {
                    expression.ServerId = -1;
                }
            }
            var jsonPayload = JsonConvert.SerializeObject( payload ).Replace( "\"iIdExp\":-1,", "" );
            // Send to URL and wait response
            result = await DependencyService.Get<HttpService>().PostExternalApi<MemoSyncResult>( _tokenInfo?.BaseUrl + "/Memo/Synchroniser", jsonPayload );

            // A missing status, id or expression list counts as bad content before the status code
            // is examined.
            if( result?.Status == null || result.Id == null || result.Memo?.Expressions == null )
            {
                return SynchronizationStatus.BAD_RESPONSE_CONTENT;
            }
            else
            {
                if( result.Status.Code != (int)LWS_Status.OK )
                {
                    switch( result.Status.Code )
                    {
                        case (int)LWS_Status.WRONG_TOKEN:
                            return SynchronizationStatus.INVALID_TOKEN;
                        case (int)LWS_Status.WRONG_ID_OBJ_MEMO:
                            return SynchronizationStatus.ID_OBJ_MEMO_INVALID;
                        case (int)LWS_Status.NOT_ALL_EXPRESSIONS_SYNCED:
                            return SynchronizationStatus.EXPRESSION_MAX;
                        default:
                            return SynchronizationStatus.RESPONSE_ERROR;
                    }
                }
                else
                {
                    // Save synchronized memo
                    await WriteAsync( new ListeMemo( result.Memo.Expressions, result.Memo.Nom, result.Memo.DateDerniereModif ) { Id = result.Id }, new List<ExpMemo>(), true );
                    return SynchronizationStatus.OK;
                }
            }
        }

        /// <summary>
        /// Builds the payload of changes by comparing the working list, in Ordre order, with the
        /// remote baseline. Unchanged entries are sent as they are, changed or new ones are
        /// restamped, and queued removals that the baseline holds are added as deletions.
        /// </summary>
        private async Task<ListeMemo> SynchronizeExpressions()
        {
            // The remote baseline is the list as last confirmed by the server.
            var initialState = await ReadAsync( true ); // set obj synchronized in parameters

            IEnumerable<ExpMemo> expressionsFromSynchro = initialState?.List?.Memo?.Expressions ?? new List<ExpMemo>();
            IEnumerable<ExpMemo> expressionsFromPending = _list?.Memo?.Expressions ?? new List<ExpMemo>();

            // Order both list: positionned order and non positionned expressions order
            expressionsFromSynchro = expressionsFromSynchro.OrderBy( e => e.Ordre );
            expressionsFromPending = expressionsFromPending.OrderBy( e => e.Ordre );

            Dictionary<long, ExpMemo> synced = new Dictionary<long, ExpMemo>();
            List<ExpMemo> output = new List<ExpMemo>();

            // The epoch, meaning no local edit since the last sync, is sent as "0"; otherwise the
            // value is milliseconds since the epoch, so 2.5 s after it gives "2500".
            string modificationDateTime =
                _lastModifDate == ListeMemoManager.UnixOriginDate ? "0" : ( (long)( _lastModifDate - ListeMemoManager.UnixOriginDate ).TotalMilliseconds ).ToString();

            // If the baseline holds duplicate ServerIds, the last one read wins.
            foreach( var expression in expressionsFromSynchro )
            {
                synced[expression.ServerId] = expression;
            }

            // for each pending expression, if its a new one needToPush it, otherwise if its has same values, its synchronized
            int expressionPosition = 0;
            // Example: the baseline holds A(id 5, Ordre 0) and B(id 7, Ordre 1); the local list
            // holds A(id 5, Ordre 0) and a new C(id -1, Ordre -1), with B removed. After sorting,
            // C comes first and is sent at position 0. A now sits at position 1, no longer matches
            // its baseline Ordre 0, and is sent with Ordre 1. B follows from _removed, flagged
            // EstSupprime.
            foreach( var expresion in expressionsFromPending )
            {
                bool needToPush = true;
                ExpMemo residentExpression = expresion;

                // Unchanged means the same ServerId, the same position and equality by
                // ExpMemo.Equals; such an entry is sent as the baseline object and keeps its old
                // stamp.
                if( expresion.ServerId > -1 && synced.ContainsKey( expresion.ServerId ) )    // it exists in the already synced objects
                {
                    ExpMemo syncedExpression = synced[expresion.ServerId];
                    if( expressionPosition == syncedExpression.Ordre && expresion.Equals( syncedExpression ) ) // if value are all same
                    {
                        needToPush = false;
                        residentExpression = syncedExpression;
                    }
                }
                // Changed or new entries get the current modification date and their new position,
                // written directly onto the objects in _list.
                if( needToPush )
                {
                    residentExpression.DateModifClient = modificationDateTime;
                    residentExpression.Ordre = expressionPosition;
                }
                output.Add( residentExpression );   // Push all pending expressions
                expressionPosition++;
            }

            // Check all removed
            if( _removed != null )
            {
                // Removals missing from the baseline are skipped; the others are sent as the
                // baseline entry flagged EstSupprime.
                foreach( var removedExpression in _removed )
                {
                    if( synced.ContainsKey( removedExpression.ServerId ) )
                    {
                        var synchronized_residentExpression = synced[removedExpression.ServerId];
                        synchronized_residentExpression.EstSupprime = true;
                        synchronized_residentExpression.DateModifClient = modificationDateTime;
                        output.Add( synchronized_residentExpression );
                    }
                }
            }

            // Memo id, external id and name come from the baseline, with the name defaulting to
            // "MonMémo"; DateLocale is the current UTC time in epoch milliseconds.
            var memo = new ListeMemo( output, "", "" );
            memo.Id = initialState?.List?.Id;
            memo.Memo.DateDerniereModif = modificationDateTime;
            memo.Memo.IdExt = initialState?.List?.Id?.IdExt;
            memo.Memo.Nom = initialState?.List?.Memo?.Nom ?? "MonMémo";
            memo.Token = _tokenInfo?.Token;
            memo.DateLocale = ( (long)( DateTime.UtcNow - ListeMemoManager.UnixOriginDate ).TotalMilliseconds ).ToString();
            return memo;
        }


        // Get suggestions for this expression; suggestions will be returned to all listeners (be sure you loaded all yours before calling this!)
        public async Task RequestSuggestionsFor( string expression )
        {
            // don't allow suggestions retrieval for an empty expression
            string minExpr = expression.Trim().ToLower();

            // A blank expression answers every listener with an empty list and skips the request.
            if( string.IsNullOrEmpty( minExpr ) )
            {
                foreach( var listener in _listeners )
                {
                    listener.SuggestionsReceived( expression, new List<string>() );
                }
                return;
            }

            // Check if suggestion is in cache
            if( _cacheSuggestions.ContainsKey( minExpr ) && Xamarin.Essentials.Connectivity.NetworkAccess > Xamarin.Essentials.NetworkAccess.ConstrainedInternet )
            {
                // Cached results are used only while NetworkAccess is above ConstrainedInternet,
                // that is with full Internet access; with weaker access the code goes on to a
                // request.
                foreach( var listener in _listeners )
                {
                    listener.SuggestionsReceived( expression, _cacheSuggestions[minExpr] );
                }
                return;
            }

            // Without a complete token it starts a token fetch without sync and returns, so
            // listeners get no answer for this call.
            if( _tokenInfo == null || _tokenInfo.Token == null || _tokenInfo.BaseUrl == null )
            {
                await ResetTokenAsync( false );
                return;
            }

            // The cache key uses the trimmed lower-case text, but the request carries expression
            // as given.
            string payload = JsonConvert.SerializeObject( new MemoSuggestionPayload( _tokenInfo.Token, expression ) );

            MemoSuggestionResult result = null;
            result = await DependencyService.Get<HttpService>().PostExternalApi<MemoSuggestionResult>( _tokenInfo.BaseUrl + "/Suggestion/Recuperer", payload );
            // A null reply or status notifies nobody, and a wrong token triggers a refetch without
            // answering. An OK with at least one suggestion caches and sends them, and any other
            // reply sends an empty list.
            if( result?.Status != null )
            {
                if( result.Status.Code == (int)LWS_Status.WRONG_TOKEN )
                {
                    await ResetTokenAsync( false );
                }
                else if( result.Status.Code == (int)LWS_Status.OK && result.Suggestions != null && result.Suggestions.Count > 0 )
                {
                    // Copies each suggestion's Expression into an array, in reply order.
                    int idx = 0;
                    string[] suggestions = new string[result.Suggestions.Count];
                    foreach( var item in result.Suggestions )
                    {
                        suggestions[idx] = item.Expression;
                        idx++;
                    }
                    // Add them to th cache
                    _cacheSuggestions[minExpr] = suggestions;
                    // Notify listeners
                    foreach( var listener in _listeners )
                    {
                        listener.SuggestionsReceived( expression, suggestions );
                    }
                }
                else
                {
                    foreach( var listener in _listeners )
                    {
                        listener.SuggestionsReceived( expression, new List<string>() );
                    }
                }
            }
        }
    }
}
