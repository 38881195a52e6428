/*
 * Lets the user photograph an identity document, previews it, and uploads it from a waiting
 * screen. TakePhotoAsync stores the photo as a byte array and opens a separate stream for the
 * preview. Setting DocumentImageSource re-evaluates SendDataCommand, which is enabled only while a
 * preview exists. SendData clears the preview, disposes the preview stream and pushes
 * WaitingKYCResponseViewModel. That screen then runs KYCLoadingFunctionAsync, which uploads the
 * stored bytes, so a photo must be taken before sending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.Compte.PassJeunes;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Bill.UI.Compte.PassJeunes
{
	public class IdentityPickerViewModel : ViewModelExtended
	{
		public const string PictureCaseKey = "PictureCaseKey";
		/// <summary>
		/// Passed as MaxWidthHeight, so the camera plugin caps the longer side of the photo at 1500
		/// pixels.
		/// </summary>
		const int PhotoMaxWidthHeightPixels = 1500;

		AccountPersonalData _accountPersonalData;
		bool _accountIsWoman;
		ImageSource _documentImageSource;
		byte[] _documentImageBytes;
		WaitingKYCResponseViewModel _waitingKYCResponseViewModel;
		Stream _imageInputStream;

		#region Commands

		public CommandAsync GoToIdentityDocumentSelectionCommand => new CommandAsync(GoToIdentityDocumentSelectionAsync);
		public CommandAsync TakePhotoCommand => new CommandAsync(TakePhotoAsync);
		public Command SendDataCommand { get; }

		#endregion

		public AccountPersonalData AccountPersonalData { get => _accountPersonalData; set => Set(() => AccountPersonalData, ref _accountPersonalData, value); }
		public bool AccountIsWoman { get => _accountIsWoman; set => Set(() => AccountIsWoman, ref _accountIsWoman, value); }

		public ImageSource DocumentImageSource
		{
			get
			{
				return _documentImageSource;
			}
			set
			{
				var hasChanged = Set(() => DocumentImageSource, ref _documentImageSource, value);

				if (hasChanged)
				{
					SendDataCommand.ChangeCanExecute();
				}
			}
		}

		public IdentityPickerViewModel() : base(StatisticsInfo.Modules.PassJeunes, TrackView.None)
		{
			SendDataCommand = new Command(SendData, CanSendData);
			// True unless the account's gender code equals the key of the last entry in the
			// Genders referential.
			AccountIsWoman = !App.AppContext.CurrentAccount.GenderCode.Equals(AccountPersonalDataReferentials.Genders.Last().Key);
			AccountPersonalData = App.AppContext.CurrentAccount;
		}

		Task GoToIdentityDocumentSelectionAsync()
		{
			return DependencyService.Get<NavigationService>().PopBackInNavigationPage();
		}

		async Task TakePhotoAsync()
		{
			// Once a preview exists, further taps do nothing until SendData resets
			// DocumentImageSource to null.
			if (DocumentImageSource is object)
			{
				return;
			}

			await CrossMedia.Current.Initialize();

			if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
			{
				MessageHelper.DisplayError(TextResources.PassJeunes_VerificationIdentite_Validation_AppareilNonDisponibleTitre, TextResources.PassJeunes_VerificationIdentite_Validation_AppareilNonDisponible);
				return;
			}

			MediaFile temporaryFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
			{
				RotateImage = true,
				PhotoSize = PhotoSize.MaxWidthHeight,
				MaxWidthHeight = PhotoMaxWidthHeightPixels,
			});

			// A null file means no photo was returned, and the current state is left unchanged.
			if (temporaryFile is null)
			{
				return;
			}

			IsLoaded = false;
			// The whole image is copied into memory because these bytes, not the temporary file,
			// are what the upload sends later.
			using (Stream stream = temporaryFile.GetStreamWithImageRotatedForExternalStorage())
			using (var ms = new MemoryStream())
			{
				stream.CopyTo(ms);
				_documentImageBytes = ms.ToArray();
			}

			// A second rotated stream is opened for the preview because the first one is disposed
			// by the using block above.
			ThreadHelper.InvokeOnUIThread(() =>
			{
				_imageInputStream = temporaryFile.GetStreamWithImageRotatedForExternalStorage();
				// The factory returns the field, so this stream stays open for the preview and is
				// only disposed in SendData.
				DocumentImageSource = ImageSource.FromStream(() => _imageInputStream);
				temporaryFile.Dispose();
			});
		}

		bool CanSendData()
		{
			return DocumentImageSource != null;
		}

		void SendData()
		{
			if (!IsNetworkConnected)
			{
				MessageHelper.DisplayError(TextResources.Commun_PasDeConnexion_Titre, TextResources.Commun_PasDeConnexion_Description);
				return;
			}

			// Nulling the source also disables SendDataCommand through the property setter, which
			// prevents a second send.
			DocumentImageSource = null;
			_imageInputStream?.Dispose();
			_waitingKYCResponseViewModel = new WaitingKYCResponseViewModel
			{
				LoadingFunction = KYCLoadingFunctionAsync,
			};
			DependencyService.Get<NavigationService>().Push(_waitingKYCResponseViewModel).FireAndForget();
		}

		Task<GenericResponse<UploadIdentityResponse>> KYCLoadingFunctionAsync(CancellationToken cancellationToken)
		{
			// It uploads whatever bytes the last successful TakePhotoAsync stored, sent as JPEG
			// under the quoted form name file0.
			var fileToUpload = new HttpService.FileToUpload(_documentImageBytes, "\"file0\"", "image/jpeg");
			IsLoaded = true;
			return DependencyService.Get<HttpService>().UploadFile<GenericResponse<UploadIdentityResponse>>(ServiceDescriptor.PASS_JEUNES_UPLOAD_DOCUMENT, new List<HttpService.FileToUpload>()
			{
				fileToUpload
			}, withAuthentication: false, cancellationToken: cancellationToken);
		}
	}
}
