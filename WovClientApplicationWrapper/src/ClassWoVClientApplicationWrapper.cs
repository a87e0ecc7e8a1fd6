/*
 * Exposes three native wrapper DLLs to managed code through P/Invoke. One DLL handles audio stream
 * capture and notification queries, one handles assistant subscription, model registration and
 * enrollment, and one handles setup queries and settings. Most imports are private, each paired
 * with a public static method that forwards the arguments unchanged and turns the native int
 * result into an error-code enum with ToErrorCode. Results come back through ref parameters that
 * the native code writes. The classes declare no fields, so nothing persists in managed code
 * between calls; any sequence such as create, start, read and stop is carried by the native side.
 */
namespace WovClientApplicationWrapper
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using WoVClientApplicationDataTypes;

	#region WoVClientApplicationIntelAudioDllWrapper.dll import
	/// <summary>
	/// Static facade over the audio wrapper DLL. Every public method returns the native status as
	/// IntelWoVErrorCodes, except LoadAudioDll, FreeAudioDll, IsFarfieldSupported and
	/// AudioGetVersion, which give the caller no status to check.
	/// </summary>
	public static class IntelAudioDll
	{
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll")]
		public static extern void LoadAudioDll();

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll")]
		public static extern void FreeAudioDll();

		/// <summary>
		/// A bool return is marshalled by default as a 4-byte Win32 BOOL, so any nonzero native
		/// value becomes true.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll")]
		public static extern bool IsFarfieldSupported();

		/// <summary>
		/// Both AudioCreateStreamInternal overloads share a managed name but bind to different
		/// entry points. The compiler picks one by argument list, so the Guid overload always
		/// reaches AudioCreateStreamV2 and the stream-type overload reaches AudioCreateStream.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", CharSet = CharSet.Unicode, EntryPoint = "AudioCreateStream")]
		private static extern int AudioCreateStreamInternal(CalrinoSpeechMode _mode, CalrinoStreamType _type, IntPtr _wupEventHandle);

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", CharSet = CharSet.Unicode, EntryPoint = "AudioCreateStreamV2")]
		private static extern int AudioCreateStreamInternal(Guid _guid, CalrinoSpeechMode _mode, IntPtr _wupEventHandle);

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "AudioDestroyStream")]
		private static extern int AudioDestroyStreamInternal();

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "Start")]
		private static extern int StartInternal();

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "Stop")]
		private static extern int StopInternal(bool _arm);

		/// <summary>
		/// The native side writes an address in its own memory into _startAddr and a byte count
		/// into _size; nothing is copied into managed memory here, so reading the data needs
		/// Marshal or unsafe code.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "GetBuffer")]
		private static extern int GetBufferInternal(ref IntPtr _startAddr, ref long _size, ref uint _bufferWarningFlags);

		/// <summary>
		/// Takes a long, the same type that GetBuffer reports for the size.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "ReleaseBuffer")]
		private static extern int ReleaseBufferInternal(long _size);

		/// <summary>
		/// The two AudioWuPNotifQueryInternal overloads are told apart by parameter count: six
		/// values bind to AudioWuPNotifQuery, nine to AudioWuPNotifQueryV2.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "AudioWuPNotifQuery")]
		private static extern int AudioWuPNotifQueryInternal(ref uint _onsetBufferFrames, ref uint _phraseFrames, ref bool _bDiscontinuity, ref ushort _keyPhraseId, ref short _svScore, ref short _kpdScore);

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "AudioWuPNotifQueryV2")]
		private static extern int AudioWuPNotifQueryInternal(
			ref uint _onsetBegin,
			ref uint _onsetEnd,
			ref bool _onsetDiscontinuous,
			ref uint _keyphraseBegin,
			ref uint _keyPhraseEnd,
			ref bool _bDiscontinuity,
			ref ushort _keyPhraseId,
			ref short _svScore,
			ref short _kpdScore);

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "AudioQueryStreamFormat")]
		private static extern int AudioQueryStreamFormatInternal(ref uint _micChannelsCount, ref uint _refChannelsCount, ref uint _bitDepth, ref uint _containerSize, ref uint _reserved);

		/// <summary>
		/// The struct is passed by ref, so native code receives a pointer to it and fills it in;
		/// its managed layout must match the native definition field for field.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "AudioMicArrayQuery")]
		private static extern int AudioMicArrayQueryInternal(ref KsAudioMicArrayGeometryWrapper _pMicArrayGeometry);

		/// <summary>
		/// Raw variants mirror GetBuffer and ReleaseBuffer with identical signatures but separate
		/// entry points.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "GetBufferRaw")]
		private static extern int GetBufferRawInternal(ref IntPtr _startAddr, ref long _size, ref uint _bufferWarningFlags);

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "ReleaseBufferRaw")]
		private static extern int ReleaseBufferRawInternal(long _size);

		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "AudioGetVersion")]
		private static extern void AudioGetVersionInternal(ref uint _major, ref uint _minor);

		/// <summary>
		/// The vendor string comes back as a raw IntPtr rather than a string, so the public
		/// AudioQuery controls both conversion and freeing of the native allocation.
		/// </summary>
		[DllImport("WovClientApplicationIntelAudioDllWrapper.dll", EntryPoint = "AudioQuery")]
		private static extern int AudioQueryInternal(
			Guid _guid,
			ref IntPtr _sPreprocessingVendor,
			ref bool _isDspPreprocessingAvailable,
			ref bool _isDinglessModeAvailable,
			ref bool _isCsWovAvailable,
			ref uint _micArrayChannels,
			ref uint _loopbackChannels,
			ref uint _ksMicCoordArrayLen);

		public static IntelWoVErrorCodes AudioQuery(
			Guid _guid,
			ref String _sPreprocessingVendor,
			ref bool _isDspPreprocessingAvailable,
			ref bool _isDinglessModeAvailable,
			ref bool _isCsWovAvailable,
			ref uint _micArrayChannels,
			ref uint _loopbackChannels,
			ref uint _ksMicCoordArrayLen)
		{
			// Starting from zero means that if native code writes no pointer, PtrToStringAuto
			// yields null and FreeCoTaskMem on a zero pointer does nothing.
			IntPtr ptrVendor = IntPtr.Zero;
			int ret = AudioQueryInternal(
				_guid,
				ref ptrVendor,
				ref _isDspPreprocessingAvailable,
				ref _isDinglessModeAvailable,
				ref _isCsWovAvailable,
				ref _micArrayChannels,
				ref _loopbackChannels,
				ref _ksMicCoordArrayLen);

			// The string must be copied before the free on the next line; reversing the two would
			// read released memory. The caller's string is overwritten whatever status the native
			// call returned.
			_sPreprocessingVendor = Marshal.PtrToStringAuto(ptrVendor);
			// Freeing with FreeCoTaskMem requires the native side to allocate the vendor string
			// with the COM task allocator; memory from any other allocator would corrupt the heap
			// here.
			Marshal.FreeCoTaskMem(ptrVendor);

			// The status is converted only after cleanup, so the vendor pointer is freed on
			// success and failure alike.
			return ret.ToErrorCode<IntelWoVErrorCodes>();
		}

		#endregion

		/// <summary>
		/// The event handle is passed through as a raw value; this code neither duplicates nor
		/// closes it.
		/// </summary>
		public static IntelWoVErrorCodes AudioCreateStream(CalrinoSpeechMode _mode, CalrinoStreamType _type, IntPtr _wupEventHandle)
		{
			return AudioCreateStreamInternal(_mode, _type, _wupEventHandle).ToErrorCode<IntelWoVErrorCodes>();
		}

		public static IntelWoVErrorCodes AudioCreateStream(Guid _guid, CalrinoSpeechMode _mode, IntPtr _wupEventHandle)
		{
			return AudioCreateStreamInternal(_guid, _mode, _wupEventHandle).ToErrorCode<IntelWoVErrorCodes>();
		}

		public static IntelWoVErrorCodes AudioDestroyStream()
		{
			return AudioDestroyStreamInternal().ToErrorCode<IntelWoVErrorCodes>();
		}

		public static IntelWoVErrorCodes Start()
		{
			return StartInternal().ToErrorCode<IntelWoVErrorCodes>();
		}

		/// <summary>
		/// _arm crosses as a 4-byte BOOL, like every bool parameter in these imports that has no
		/// MarshalAs attribute.
		/// </summary>
		public static IntelWoVErrorCodes Stop(bool _arm)
		{
			return StopInternal(_arm).ToErrorCode<IntelWoVErrorCodes>();
		}

		/// <summary>
		/// The ref values pass straight through, so whatever the caller put in them reaches native
		/// code before being overwritten.
		/// </summary>
		public static IntelWoVErrorCodes GetBuffer(ref IntPtr _startAddr, ref long _size, ref uint _bufferWarningFlags)
		{
			return GetBufferInternal(ref _startAddr, ref _size, ref _bufferWarningFlags).ToErrorCode<IntelWoVErrorCodes>();
		}

		public static IntelWoVErrorCodes ReleaseBuffer(long _size)
		{
			return ReleaseBufferInternal(_size).ToErrorCode<IntelWoVErrorCodes>();
		}

		/// <summary>
		/// Six-value notification query; the results overwrite the caller's variables through ref.
		/// </summary>
		public static IntelWoVErrorCodes AudioWuPNotifQuery(
			ref uint _onsetBufferFrames,
			ref uint _phraseFrames,
			ref bool _bDiscontinuity,
			ref ushort _keyPhraseId,
			ref short _svScore,
			ref short _kpdScore)
		{
			return AudioWuPNotifQueryInternal(
				ref _onsetBufferFrames,
				ref _phraseFrames,
				ref _bDiscontinuity,
				ref _keyPhraseId,
				ref _svScore,
				ref _kpdScore).ToErrorCode<IntelWoVErrorCodes>();
		}


		/// <summary>
		/// Nine-value notification query adding onset and keyphrase begin/end pairs; the argument
		/// count alone selects this overload.
		/// </summary>
		public static IntelWoVErrorCodes AudioWuPNotifQuery(
			ref uint _onsetBegin,
			ref uint _onsetEnd,
			ref bool _onsetDiscontinuous,
			ref uint _keyphraseBegin,
			ref uint _keyPhraseEnd,
			ref bool _bDiscontinuity,
			ref ushort _keyPhraseId,
			ref short _svScore,
			ref short _kpdScore)
		{
			return AudioWuPNotifQueryInternal(
				ref _onsetBegin,
				ref _onsetEnd,
				ref _onsetDiscontinuous,
				ref _keyphraseBegin,
				ref _keyPhraseEnd,
				ref _bDiscontinuity,
				ref _keyPhraseId,
				ref _svScore,
				ref _kpdScore).ToErrorCode<IntelWoVErrorCodes>();
		}

		/// <summary>
		/// _reserved is also passed by ref, so it must be a writable variable even though the
		/// caller has no use for it.
		/// </summary>
		public static IntelWoVErrorCodes AudioQueryStreamFormat(ref uint _micChannelsCount, ref uint _refChannelsCount, ref uint _bitDepth, ref uint _containerSize, ref uint _reserved)
		{
			return AudioQueryStreamFormatInternal(ref _micChannelsCount, ref _refChannelsCount, ref _bitDepth, ref _containerSize, ref _reserved).ToErrorCode<IntelWoVErrorCodes>();
		}

		public static IntelWoVErrorCodes AudioMicArrayQuery(ref KsAudioMicArrayGeometryWrapper _pMicArrayGeometry)
		{
			return AudioMicArrayQueryInternal(ref _pMicArrayGeometry).ToErrorCode<IntelWoVErrorCodes>();
		}

		public static IntelWoVErrorCodes GetBufferRaw(ref IntPtr _startAddr, ref long _size, ref uint _bufferWarningFlags)
		{
			return GetBufferRawInternal(ref _startAddr, ref _size, ref _bufferWarningFlags).ToErrorCode<IntelWoVErrorCodes>();
		}

		public static IntelWoVErrorCodes ReleaseBufferRaw(long _size)
		{
			return ReleaseBufferRawInternal(_size).ToErrorCode<IntelWoVErrorCodes>();
		}

		/// <summary>
		/// No status is returned, so a failed version query cannot be detected from this call.
		/// </summary>
		public static void AudioGetVersion(ref uint _major, ref uint _minor)
		{
			AudioGetVersionInternal(ref _major, ref _minor);
		}
	}

	#region WoVClientApplicationIntelMultiPaSetupDllWrapper.dll import
	/// <summary>
	/// Static facade over the multi-assistant setup DLL. LoadMultiPaDll, FreeMultiPaDll,
	/// GetApiVersion and AssistantUnsubscribe are public void imports. Every other public method
	/// returns IntelMultiPaSetupErrorCodes.
	/// </summary>
	public static class IntelMultiPaSetupDll
	{
		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll")]
		public static extern void LoadMultiPaDll();

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll")]
		public static extern void FreeMultiPaDll();

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll")]
		public static extern void GetApiVersion(ref uint _major, ref uint _minor);

		/// <summary>
		/// LPWStr strings are copied by the marshaller into a null-terminated UTF-16 buffer that is
		/// freed after the call, so native code must copy any text it keeps.
		/// </summary>
		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "AssistantSubscribe")]
		private static extern int AssistantSubscribeInternal(Guid _appGuid, [MarshalAs(UnmanagedType.LPWStr)] string _vendorAcronym, UInt32 _appLanguage);

		/// <summary>
		/// Returns nothing, so unsubscribing reports no failure to the caller.
		/// </summary>
		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll")]
		public static extern void AssistantUnsubscribe(Guid _appGuid);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "RegisterPdt")]
		private static extern int RegisterPdtInternal(Guid _appGuid, UInt32 _flags);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "RegisterUdt")]
		private static extern int RegisterUdtInternal(Guid _appGuid, UInt32 _udtModelIdentifier, [MarshalAs(UnmanagedType.LPWStr)] string _phraseModelPath, [MarshalAs(UnmanagedType.LPWStr)] string _reserved, UInt32 _flags);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "AddSv")]
		private static extern int AddSvInternal(Guid _appGuid, UInt32 _udtModelIdentifier, UInt32 _svModelIdentifier, [MarshalAs(UnmanagedType.LPWStr)] string _svModelPath, [MarshalAs(UnmanagedType.LPWStr)] string _reserved);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "UnregisterPdt")]
		private static extern int UnregisterPdtInternal(Guid _appGuid);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "UnregisterUdt")]
		private static extern int UnregisterUdtInternal(Guid _appGuid, UInt32 _udtModelIdentifier);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "RemoveSv")]
		private static extern int RemoveSvInternal(Guid _appGuid, UInt32 _udtModelIdentifier, UInt32 _svModelIdentifier);

		/// <summary>
		/// The uint array is passed by value. Because uint[] is blittable, the marshaller pins it
		/// and hands over a pointer to its elements, so native writes appear in the caller's array;
		/// a null array becomes a null pointer.
		/// </summary>
		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "QueryCapabilities")]
		private static extern int QueryCapabilitiesInternal(Guid _appGuid, [MarshalAs(UnmanagedType.LPWStr)]string _vendorAcronym, ref UInt16 _numberOfSupportedLanguages, UInt32[] _supportedLanguages);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "QueryCurrentLanguage")]
		private static extern int QueryCurrentLanguageInternal(Guid _appGuid, ref UInt32 _currentLanguage, ref UInt16 _numberOfActivePas);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "AddSid")]
		private static extern int AddSidInternal(Guid _appGuid, UInt32 _modelInfo);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "RemoveSid")]
		private static extern int RemoveSidInternal(Guid _appGuid, UInt32 _modelInfo);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "StartEnrollment")]
		private static extern int StartEnrollmentInternal(Guid _appGuid, UInt32 _reserved);

		/// <summary>
		/// Audio data crosses as a raw pointer plus an explicit size; the caller owns that memory
		/// and it must stay valid for the call. The enum is passed as its underlying integer.
		/// </summary>
		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "FeedEnrollmentData")]
		private static extern int FeedEnrollmentDataInternal(Guid _appGuid, IntPtr _utteranceAudioData, UInt32 _utteranceDataSize, EnrollmentRecordingType _utteranceType, [MarshalAs(UnmanagedType.LPWStr)] string _utteranceTranscript, UInt32 _commandEndFrame);

		/// <summary>
		/// The model identifier produced by completing enrollment is written back through the ref
		/// uint.
		/// </summary>
		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "CompleteEnrollment")]
		private static extern int CompleteEnrollmentInternal(Guid _appGuid, ref uint _modelInfo);

		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "RemoveEnrollment")]
		private static extern int RemoveEnrollmentInternal(Guid _appGuid, uint _modelInfo);

		/// <summary>
		/// A ref string with LPWStr is marshalled in both directions: converted to a native wide
		/// string on entry and back to a managed string on return.
		/// </summary>
		[DllImport("WoVClientApplicationIntelMultiPaSetupDllWrapper.dll", EntryPoint = "QueryEnrollmentConfiguration")]
		private static extern int QueryEnrollmentConfigurationInternal([MarshalAs(UnmanagedType.LPWStr)] ref string _configurationDescription);

		public static IntelMultiPaSetupErrorCodes AssistantSubscribe(Guid _appGuid, string _vendorAcronym, UInt32 _appLanguage)
		{
			return AssistantSubscribeInternal(_appGuid, _vendorAcronym, _appLanguage).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes RegisterPdt(Guid _appGuid, UInt32 _flags)
		{
			return RegisterPdtInternal(_appGuid, _flags).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes RegisterUdt(Guid _appGuid, UInt32 _udtModelIdentifier, string _phraseModelPath, string _reserved, UInt32 _flags)
		{
			return RegisterUdtInternal(_appGuid, _udtModelIdentifier, _phraseModelPath, _reserved, _flags).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes AddSv(Guid _appGuid, UInt32 _udtModelIdentifier, UInt32 _svModelIdentifier, string _svModelPath, string _reserved)
		{
			return AddSvInternal(_appGuid, _udtModelIdentifier, _svModelIdentifier, _svModelPath, _reserved).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes UnregisterPdt(Guid _appGuid)
		{
			return UnregisterPdtInternal(_appGuid).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes UnregisterUdt(Guid _appGuid, UInt32 _udtModelIdentifier)
		{
			return UnregisterUdtInternal(_appGuid, _udtModelIdentifier).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes RemoveSv(Guid _appGuid, UInt32 _udtModelIdentifier, UInt32 _svModelIdentifier)
		{
			return RemoveSvInternal(_appGuid, _udtModelIdentifier, _svModelIdentifier).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		/// <summary>
		/// The ref on the array is never used to replace it. Native code fills the array the caller
		/// supplies, so the caller must allocate it with room for the languages.
		/// </summary>
		public static IntelMultiPaSetupErrorCodes QueryCapabilities(Guid _appGuid, string _vendorAcronym, ref UInt16 _numberOfSupportedLanguages, ref UInt32[] _supportedLanguages)
		{
			return QueryCapabilitiesInternal(_appGuid, _vendorAcronym, ref _numberOfSupportedLanguages, _supportedLanguages).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes QueryCurrentLanguage(Guid _appGuid, ref UInt32 _currentLanguage, ref UInt16 _numberOfActivePas)
		{
			return QueryCurrentLanguageInternal(_appGuid, ref _currentLanguage, ref _numberOfActivePas).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes AddSid(Guid _appGuid, UInt32 _modelId)
		{
			return AddSidInternal(_appGuid, _modelId).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes RemoveSid(Guid _appGuid, UInt32 _modelId)
		{
			return RemoveSidInternal(_appGuid, _modelId).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes StartEnrollment(Guid _appGuid, UInt32 _reserved)
		{
			return StartEnrollmentInternal(_appGuid, _reserved).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes FeedEnrollmentData(Guid _appGuid, IntPtr _utteranceAudioData, UInt32 _utteranceDataSize, EnrollmentRecordingType _utteranceType, string _utteranceTranscript, UInt32 _commandEndFrame)
		{
			return FeedEnrollmentDataInternal(_appGuid, _utteranceAudioData, _utteranceDataSize, _utteranceType, _utteranceTranscript, _commandEndFrame).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		/// <summary>
		/// _modelId here feeds the native _modelInfo parameter; the two names refer to the same
		/// value.
		/// </summary>
		public static IntelMultiPaSetupErrorCodes CompleteEnrollment(Guid _appGuid, ref uint _modelId)
		{
			return CompleteEnrollmentInternal(_appGuid, ref _modelId).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		public static IntelMultiPaSetupErrorCodes RemoveEnrollment(Guid _appGuid, uint _modelId)
		{
			return RemoveEnrollmentInternal(_appGuid, _modelId).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}

		/// <summary>
		/// Whatever string the caller passes is sent to native code first, and the caller's
		/// variable then receives the marshalled result.
		/// </summary>
		public static IntelMultiPaSetupErrorCodes QueryEnrollmentConfiguration(ref String _configurationDescription)
		{
			return QueryEnrollmentConfigurationInternal(ref _configurationDescription).ToErrorCode<IntelMultiPaSetupErrorCodes>();
		}
	}

	#endregion

	#region WoVClientApplicationIntelWoVSetupDllWrapper.dll import
	/// <summary>
	/// A non-static class holding only static members. Its imports declare IntelWoVErrorCodes as
	/// the return type directly, so the enum is marshalled as its underlying integer and no
	/// ToErrorCode conversion is involved.
	/// </summary>
	public class IntelWovSetupDll
	{
		[DllImport("WovClientApplicationIntelWovSetupDllWrapper.dll", EntryPoint = "WSIsWovSupportedWrapper")]
		public static extern IntelWoVErrorCodes WSIsWovSupported(ref bool _isWovSupported);

		[DllImport("WovClientApplicationIntelWovSetupDllWrapper.dll", EntryPoint = "WSSetWovMasterEnableWrapper")]
		public static extern IntelWoVErrorCodes WSSetWovMasterEnable(bool _wovMasterEnable);

		/// <summary>
		/// [In] makes the path flow only toward native code. LPTStr marshals as UTF-16 on Windows.
		/// </summary>
		[DllImport("WovClientApplicationIntelWovSetupDllWrapper.dll", EntryPoint = "WSSetUserModelsAndSvWrapper")]
		public static extern IntelWoVErrorCodes WSSetUserModelsAndSv(uint _userSVSensitivity, [In]
			[MarshalAs(UnmanagedType.LPTStr)]
			string _userModelsPath);

		/// <summary>
		/// This is the only import here that sets Cdecl; the others use the default Winapi
		/// convention. A convention that does not match the native export unbalances the stack on
		/// 32-bit builds.
		/// </summary>
		[DllImport("WovClientApplicationIntelWovSetupDllWrapper.dll", EntryPoint = "WSQueryWrapper", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntelWoVErrorCodes WSQueryInternal(ref WovSetupConfigurationWrapperStringToPtr _wovSetupConfiguration);

		public static IntelWoVErrorCodes WSQuery(ref WoVSetupConfiguration _wovSetupConfiguration)
		{
			// A fresh struct starts with all fields at their defaults before native code fills it.
			WovSetupConfigurationWrapperStringToPtr wovSetupConfigurationNative = new WovSetupConfigurationWrapperStringToPtr();
			IntelWoVErrorCodes ret = WSQueryInternal(ref wovSetupConfigurationNative);
			// Conversion to the managed configuration runs whatever ret is. On failure, the result
			// is built from whatever the native call left in the struct, starting from those
			// defaults.
			_wovSetupConfiguration = new WoVSetupConfiguration(wovSetupConfigurationNative);
			return ret;
		}
	}
	#endregion
}
