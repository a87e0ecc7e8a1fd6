/*
 * Drives the native wake-on-voice library from managed code. The constructor loads the library and
 * reads far-field support and the version, and GetWoVQueryStatus fills a WoVQueryStatus. Two
 * blocking Register methods create a stream, start it and poll audio buffers out as events. Those
 * methods block, so the stop and unregister methods must be called from another thread. They
 * coordinate with the loops only through the volatile flags, the two events and a sleep that gives
 * a running loop time to notice.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WovClientApplicationWrapper;
using WoVClientApplicationDataTypes;

namespace WoVClientApplicationLib
{
    public class WoVClientApplicationManagedWrapper : IDisposable
    {
        public event EventHandler<NotificationRecivedEventArgsBasic> OnWoVNotificationRecived;
        public event EventHandler<NotificationRecivedEventArgsExtended> OnWoVNotificationExtendedRecived;
        public event EventHandler<StreamBufferRecivedEventArgs> OnWoVStreamBufferRecived;
        /// <summary>
        /// Reports native results together with the call name, so failures of Start, Stop or the
        /// queries reach the client as events rather than exceptions.
        /// </summary>
        public event EventHandler<StatusNotificationEventArgs> OnWoVStatusRecived;

        /// <summary>
        /// Poll period in milliseconds between buffer reads. The stop methods sleep this plus 100,
        /// which is 200 ms, so an iteration in progress can finish before Stop runs.
        /// </summary>
        private Int32 getBufferTimeInterval = 100;
        /// <summary>
        /// These flags are volatile because a blocked Register loop reads them while stop calls on
        /// another thread write them.
        /// </summary>
        private volatile Boolean _streamStarted;
        private volatile Boolean _whileLoopRunning;
        private volatile Boolean _streamCreated;
        /// <summary>
        /// Saved at notification registration. WoVStopStreamingSession passes its negation to Stop.
        /// </summary>
        private Boolean _singleEvent;
        /// <summary>
        /// When true, each poll reads both the preprocessed and the raw buffer, whatever stream
        /// type was requested.
        /// </summary>
        private volatile Boolean _isFfSupported;
        private Boolean _isNewApiSupported;
        /// <summary>
        /// Together with _versionMinor, this chooses the notification query. Only versions above
        /// 1.1 take the extended path: 1.2 and 2.0 qualify, 1.1 does not.
        /// </summary>
        private UInt32 _versionMajor;
        private UInt32 _versionMinor;
        /// <summary>
        /// Its handle is passed to native stream creation, and WoVRegisterNotificationHandle wakes
        /// when it is signalled.
        /// </summary>
        public AutoResetEvent kpdEvent = new AutoResetEvent(false); 
        public AutoResetEvent stopEvent = new AutoResetEvent(false); 

        public WoVClientApplicationManagedWrapper()
        {
            // The library must be loaded before the version and far-field queries that follow, and
            // before any other native call in this class.
            IntelAudioDll.LoadAudioDll();
            _isFfSupported = IntelAudioDll.IsFarfieldSupported();
            IntelAudioDll.AudioGetVersion(ref _versionMajor, ref _versionMinor);
            _isNewApiSupported = false;
        }

        /// <summary>
        /// Stops and destroys only what the flags show is still active. The library is freed after
        /// those calls because they need it loaded.
        /// </summary>
        public void Dispose()
        {
            if (_streamStarted)
            {
                IntelAudioDll.Stop(false);
            }
            if (_streamCreated)
            {
                IntelAudioDll.AudioDestroyStream();
            }
            IntelAudioDll.FreeAudioDll();
            kpdEvent.Dispose();
            stopEvent.Dispose();
        }

        /// <summary>
        /// Chooses between the Guid-based and the type-based native calls. It must be set before
        /// querying or registering to take effect.
        /// </summary>
        public void SetNewApiSupport(Boolean useNewApi)
        {
            _isNewApiSupported = useNewApi;
        }

        /// <summary>
        /// Fills wov only when the first query succeeds. With the new API only the stream format is
        /// queried, so the vendor and capability flags keep their defaults. micArrayDeviceCount
        /// also stays 0, which means the geometry is never read.
        /// </summary>
        public IntelWoVErrorCodes GetWoVQueryStatus(Guid guid, WoVQueryStatus wov)
        {
            String vendor = string.Empty;
            Boolean dspPreprocessingAvailable = false;
            Boolean dinglessModeAvailable = false;
            Boolean csWupDetectionAvailable = false;
            UInt32 micArrayChannels = 0;
            UInt32 loopbackChannels = 0;
            UInt32 micArrayDeviceCount = 0;
            // The old AudioQuery does not report these, so on that path both come back as 16.
            UInt32 micArrayStreamFormatBitDepth = 16;
            UInt32 micArrayStreamFormatContainerSize = 16;
            KsAudioMicArrayGeometryWrapper micArrayGeometryWrapperStruct = new KsAudioMicArrayGeometryWrapper();

            IntelWoVErrorCodes errorResponse = IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE;

            if (_isNewApiSupported)
            {
                UInt32 useUniqueIdSpecificQuery = 0;
                errorResponse = IntelAudioDll.AudioQueryStreamFormat(ref micArrayChannels, ref loopbackChannels, ref micArrayStreamFormatBitDepth, ref micArrayStreamFormatContainerSize, ref useUniqueIdSpecificQuery);
                OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.AudioQueryStreamFormat"));
            }
            else
            {
                errorResponse = IntelAudioDll.AudioQuery(guid,
                    ref vendor, 
                    ref dspPreprocessingAvailable, 
                    ref dinglessModeAvailable, 
                    ref csWupDetectionAvailable, 
                    ref micArrayChannels, 
                    ref loopbackChannels, 
                    ref micArrayDeviceCount);
                OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.WOVQuery"));
            }

            // On failure wov is left untouched and the error is returned.
            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
            {
                KsAudioMicArrayGeometry geom = new KsAudioMicArrayGeometry();

                wov.Guid = guid;
                wov.Vendor = vendor;
                wov.DspPreprocessingAvailable = dspPreprocessingAvailable;
                wov.DinglessModeAvailable = dinglessModeAvailable;
                wov.CsWupDetectionAvailable = csWupDetectionAvailable;
                wov.MicArrayChannels = micArrayChannels;
                wov.LoopbackChannels = loopbackChannels;
                wov.BitDepth = micArrayStreamFormatBitDepth;
                wov.ContainerSize = micArrayStreamFormatContainerSize;
                // An empty geometry is attached first, so Mics is non-null even when there are no
                // devices or the mic query fails.
                wov.Mics = geom;

                if (micArrayDeviceCount > 0)
                {
                    errorResponse = IntelAudioDll.AudioMicArrayQuery(ref micArrayGeometryWrapperStruct);
                    OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.WOVMicArrayQuery"));
                    // If the mic query fails, its error is returned even though wov already holds
                    // the basic fields.
                    if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
                    {
                        geom.UsVersion = micArrayGeometryWrapperStruct.UsVersion;
                        geom.WVerticalAngleBegin = micArrayGeometryWrapperStruct.WVerticalAngleBegin;
                        geom.WVerticalAngleEnd = micArrayGeometryWrapperStruct.WVerticalAngleEnd;
                        geom.WHorizontalAngleBegin = micArrayGeometryWrapperStruct.WHorizontalAngleBegin;
                        geom.WHorizontalAngleEnd = micArrayGeometryWrapperStruct.WHorizontalAngleEnd;
                        geom.UsFrequencyBandLo = micArrayGeometryWrapperStruct.UsFrequencyBandLo;
                        geom.UsFrequencyBandHi = micArrayGeometryWrapperStruct.UsFrequencyBandHi;
                        List<KsAudioMicrophoneCoordinates> ksCoordList = new List<KsAudioMicrophoneCoordinates>((int)micArrayDeviceCount);

                        // Indexes the marshalled array, which has 8 entries, so this relies on
                        // micArrayDeviceCount being at most 8.
                        for (var i = 0; i < micArrayDeviceCount; ++i)
                        {
                            KsAudioMicrophoneCoordinates coordinates = new KsAudioMicrophoneCoordinates();
                            coordinates.UsType = micArrayGeometryWrapperStruct.KsMicCoord[i].UsType;
                            coordinates.WXCoord = micArrayGeometryWrapperStruct.KsMicCoord[i].WXCoord;
                            coordinates.WYCoord = micArrayGeometryWrapperStruct.KsMicCoord[i].WYCoord;
                            coordinates.WZCoord = micArrayGeometryWrapperStruct.KsMicCoord[i].WZCoord;
                            coordinates.WVerticalAngle = micArrayGeometryWrapperStruct.KsMicCoord[i].WVerticalAngle;
                            coordinates.WHorizontalAngle = micArrayGeometryWrapperStruct.KsMicCoord[i].WHorizontalAngle;
                            ksCoordList.Add(coordinates);
                        }

                        geom.KsMicCoord = ksCoordList;                       
                        wov.Mics = geom;

                        return IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE;
                    }
                }
            }
            return errorResponse;
        }       

        /// <summary>
        /// Blocks its caller. After creating the stream it waits for a detection or a stop and
        /// serves detections until stopEvent ends it. Each detection queries the phrase, starts
        /// streaming and polls buffers until _whileLoopRunning is cleared.
        /// </summary>
        public void WoVRegisterNotificationHandle(Guid guid, CalrinoSpeechMode calrinoSpeechMode, CalrinoStreamType calrinoStreamType, Boolean singleEvent)
        {
            IntelWoVErrorCodes errorResponse = IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE;

            // Clears any signal left from an earlier session, so the wait below does not wake at
            // once.
            kpdEvent.Reset();
            stopEvent.Reset();

            if (_isNewApiSupported)
            {
                errorResponse = IntelAudioDll.AudioCreateStream(guid, calrinoSpeechMode, kpdEvent.SafeWaitHandle.DangerousGetHandle());
            }
            else
            {
                errorResponse = IntelAudioDll.AudioCreateStream(calrinoSpeechMode, calrinoStreamType, kpdEvent.SafeWaitHandle.DangerousGetHandle());
            }

            OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, String.Format("IntelWovInterfaceNamespace.WOVCreateStream({0}, {1})", calrinoSpeechMode.ToString(), calrinoStreamType.ToString())));

            // _streamCreated is set even if creation failed, so Dispose will still call
            // AudioDestroyStream.
            _singleEvent = singleEvent;
            _streamCreated = true;
          
            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
            {
                while (true)
                {
                    // If both events are signalled, WaitAny returns the lowest index, so a stop
                    // wins over a pending detection.
                    int index = WaitHandle.WaitAny(new AutoResetEvent[] { stopEvent, kpdEvent });

                    if (index == 0)
                    {
                        // Stop is called only if Start succeeded. If Stop fails the method returns
                        // without destroying the stream, leaving _streamCreated true for Dispose.
                        if (_streamStarted)
                        {
                            _streamStarted = false;
                            errorResponse = IntelAudioDll.Stop(false);
                            OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.Stop(false)"));
                            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE != errorResponse)
                                return;
                        }
                        DestroyStream();
                        break;
                    }
                    else if (1 == index)
                    {
                        UInt32 onsetBufferFrames = 0;
                        UInt32 phraseFrames = 0;
                        UInt32 onsetBegin = 0;
                        UInt32 onsetEnd = 0;
                        Boolean discontinuity = false;
                        UInt32 keyphraseBegin = 0;
                        UInt32 keyphraseEnd = 0;
                        UInt16 keyPhraseId = 0;
                        Int16 svScore = 0;
                        Int16 kpdScore = 0;
                        Boolean onsetDiscontinuous = false;

                        // Only the new API on a version above 1.1 uses the extended query. For
                        // example, 1.2 takes this branch and 1.1 takes the basic one.
                        if (_isNewApiSupported && (_versionMajor > 1 || _versionMajor == 1 && _versionMinor > 1))
                        {
                            errorResponse = IntelAudioDll.AudioWuPNotifQuery(ref onsetBegin, ref onsetEnd,
                                ref onsetDiscontinuous,  ref keyphraseBegin, ref keyphraseEnd, ref discontinuity,
                                ref keyPhraseId, ref svScore, ref kpdScore);
                            OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.WOVWuPNotifQuery"));
                            // Raised even when the query fails, carrying that status and the
                            // zeroed values. The phrase length is end minus begin: begin 100 and
                            // end 340 give 240.
                            this.OnWoVNotificationExtendedRecived?.Invoke(this, new NotificationRecivedEventArgsExtended(errorResponse, discontinuity, keyphraseBegin,
                                keyphraseEnd, onsetBegin, onsetEnd, onsetDiscontinuous, keyPhraseId, (UInt16)svScore, (UInt16)kpdScore));

                        }
                        else
                        {
                            errorResponse = IntelAudioDll.AudioWuPNotifQuery(ref onsetBufferFrames, ref phraseFrames, ref discontinuity, ref keyPhraseId, ref svScore, ref kpdScore);
                            OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.WOVWuPNotifQuery"));
                            // The signed scores are reinterpreted as unsigned, so -1 becomes
                            // 65535.
                            this.OnWoVNotificationRecived?.Invoke(this, new NotificationRecivedEventArgsBasic(errorResponse, discontinuity, phraseFrames, keyPhraseId, (UInt16)svScore, (UInt16)kpdScore));
                        }

                        // Streaming starts only after a successful query. Otherwise the loop goes
                        // back to waiting.
                        if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
                        {
                            
                            // Clearing this flag from another thread ends the polling below. The
                            // stream stays started until the stop path or WoVStopStreamingSession
                            // calls Stop.
                            _whileLoopRunning = true;
                            errorResponse = IntelAudioDll.Start();
                            OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.Start"));
                            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
                                _streamStarted = true;

                            // CopyData failures do not change errorResponse, so only a failed
                            // Start or a cleared flag ends this loop. Control then returns to
                            // WaitAny.
                            while (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse && _whileLoopRunning)
                            {
                                // The sleep comes first, so the first read happens 100 ms after
                                // Start.
                                Thread.Sleep(getBufferTimeInterval);
                                if (_isFfSupported)
                                {
                                    CopyData(CalrinoStreamType.INTEL_STREAM_TYPE_FAR_FROM_FIELD_PRE_PROCESSED);
                                    CopyData(CalrinoStreamType.INTEL_STREAM_TYPE_FAR_FROM_FIELD_RAW);
                                }
                                else
                                {
                                    CopyData(calrinoStreamType);
                                }                               
                            }
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// Blocks its caller. It creates a speech-only stream with no event handle, starts it and
        /// polls until _whileLoopRunning is cleared, then stops and destroys the stream itself.
        /// </summary>
        public void WoVRegisterStreamHandle(Guid guid, CalrinoStreamType streamType)
        {
            IntelWoVErrorCodes errorResponse = IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE;

            if (_isNewApiSupported)
            {
                errorResponse = IntelAudioDll.AudioCreateStream(guid, CalrinoSpeechMode.INTEL_SPEECH_MODE_SPEECH_ONLY, IntPtr.Zero);
            }
            else
            {
                errorResponse = IntelAudioDll.AudioCreateStream(CalrinoSpeechMode.INTEL_SPEECH_MODE_SPEECH_ONLY, streamType, IntPtr.Zero);
            }

            OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, String.Format("IntelWovInterfaceNamespace.WOVCreateStream(INTEL_SPEECH_MODE_SPEECH_ONLY, {0})", streamType)));
           
            // Set even when creation fails, so Dispose will still destroy the stream.
            _streamCreated = true;

            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
            {
                errorResponse = IntelAudioDll.Start();
                OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.Start"));
                if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
                {
                    _streamStarted = true;
                    // The flag is set only after Start succeeds, so a clear that arrives earlier
                    // is overwritten.
                    _whileLoopRunning = true;
                    // errorResponse changes only at Stop, so the loop ends through the break or
                    // the return.
                    while (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
                    {
                        Thread.Sleep(getBufferTimeInterval);
                        // The flag is checked after each sleep, so a stop takes effect within one
                        // interval plus the time a copy takes.
                        if (_whileLoopRunning)
                        {
                            if (_isFfSupported)
                            {
                                CopyData(CalrinoStreamType.INTEL_STREAM_TYPE_FAR_FROM_FIELD_PRE_PROCESSED);
                                CopyData(CalrinoStreamType.INTEL_STREAM_TYPE_FAR_FROM_FIELD_RAW);
                            }
                            else
                            {
                                CopyData(streamType);
                            }
                           
                        }
                        else
                        {
                            errorResponse = IntelAudioDll.Stop(false);
                            OnWoVStatusRecived?.Invoke(this, new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.Stop"));
                            _streamStarted = false;
                            // A failed Stop returns without destroying. _streamStarted is already
                            // false, so Dispose will destroy the stream but will not stop it
                            // again.
                            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE != errorResponse)
                                return;
                            DestroyStream();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends polling, waits 200 ms so the loop can leave, then stops without destroying the
        /// stream. The argument is !_singleEvent, so singleEvent true gives Stop(false). Afterwards
        /// the notification loop's stop path sees _streamStarted false and only destroys.
        /// </summary>
        public void WoVStopStreamingSession()
        {
            _whileLoopRunning = false;
            Thread.Sleep(getBufferTimeInterval + 100);
            _streamStarted = false;
            var errorResponse = IntelAudioDll.Stop(!_singleEvent);
            OnWoVStatusRecived?.Invoke(this, 
                new StatusNotificationEventArgs(errorResponse, String.Format("IntelWovInterfaceNamespace.Stop({0})", (!_singleEvent).ToString())));
        }

        /// <summary>
        /// With no stream created, it destroys directly. Otherwise it ends polling first, because
        /// the blocked loop checks stopEvent only in WaitAny, then signals stopEvent so that loop
        /// stops and destroys on its own thread.
        /// </summary>
        public void WoVUnregisterNotificationHandle()
        {
            if (!_streamCreated)
            {
                DestroyStream();
            }
            else 
            {
                _whileLoopRunning = false;
                Thread.Sleep(getBufferTimeInterval + 100);
                stopEvent.Set();
            }
        }

        /// <summary>
        /// Only clears the flag. WoVRegisterStreamHandle then stops and destroys the stream on its
        /// next check.
        /// </summary>
        public void WoVUnregisterStreamSession()
        {
            _whileLoopRunning = false;
        }

        public Boolean IsFarfieldSupported()
        {
            return _isFfSupported;
        }

        private void DestroyStream()
        {
            // Cleared before the native call, so even a failed destroy is not repeated by Dispose.
            _streamCreated = false;
            var errorResponse = IntelAudioDll.AudioDestroyStream();
            OnWoVStatusRecived?.Invoke(this, 
                new StatusNotificationEventArgs(errorResponse, "IntelWovInterfaceNamespace.WOVDestroyStream"));
        }

        /// <summary>
        /// Reads one native buffer, copies it into a managed array, raises the buffer event, then
        /// releases the same size. The preprocessed type, or any type without far-field support,
        /// uses the GetBuffer and ReleaseBuffer pair. Raw with far-field support uses the Raw pair.
        /// </summary>
        private void CopyData(CalrinoStreamType _streamType)
        {
            IntPtr outputBuffer = default(IntPtr);
            Int64 outputBufferSize = 0;
            UInt32 bufferWarningFlags = 0;
            IntelWoVErrorCodes errorResponse = IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE;
            // This label is used only in status messages.
            string streamTypeToString = CalrinoStreamType.INTEL_STREAM_TYPE_FAR_FROM_FIELD_PRE_PROCESSED == _streamType ? "Pp" : "Raw";
       
            if (CalrinoStreamType.INTEL_STREAM_TYPE_FAR_FROM_FIELD_PRE_PROCESSED == _streamType || !_isFfSupported)
            {
                errorResponse = IntelAudioDll.GetBuffer(ref outputBuffer, ref outputBufferSize, ref bufferWarningFlags);
            }
            else
            {
                errorResponse = IntelAudioDll.GetBufferRaw(ref outputBuffer, ref outputBufferSize, ref bufferWarningFlags);
            }
            
            // Only failures are reported, so successful reads every 100 ms raise no status event.
            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE != errorResponse)
            {
                OnWoVStatusRecived?.Invoke(this, 
                    new StatusNotificationEventArgs(errorResponse, String.Format("IntelWovInterfaceNamespace.GetBuffer{0}", streamTypeToString)));
                return;
            }

            if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE == errorResponse)
            {
                // An empty buffer raises nothing and releases nothing.
                if (0 < outputBufferSize)
                {
                    Byte[] outputByteArr = new Byte[outputBufferSize];
                    // Convert.ToInt32 throws if the size exceeds Int32.MaxValue.
                    System.Runtime.InteropServices.Marshal.Copy(outputBuffer, outputByteArr, 0, Convert.ToInt32(outputBufferSize));

                    OnWoVStreamBufferRecived?.Invoke(this, 
                        new StreamBufferRecivedEventArgs(errorResponse, outputByteArr, bufferWarningFlags, CalrinoStreamType.INTEL_STREAM_TYPE_LOOPBACK == _streamType));

                    // The release must use the same pair as the get above, or the wrong native
                    // buffer would be released.
                    if (CalrinoStreamType.INTEL_STREAM_TYPE_FAR_FROM_FIELD_PRE_PROCESSED == _streamType || !_isFfSupported)
                    {
                        errorResponse = IntelAudioDll.ReleaseBuffer(outputBufferSize);
                    }
                    else
                    {
                        errorResponse = IntelAudioDll.ReleaseBufferRaw(outputBufferSize);
                    }
                    
                    if (IntelWoVErrorCodes.INTEL_WOV_ERROR_NONE != errorResponse)
                    {
                        OnWoVStatusRecived?.Invoke(this, 
                            new StatusNotificationEventArgs(errorResponse, String.Format("IntelWovInterfaceNamespace.ReleaseBuffer{0}", streamTypeToString)));
                        return;
                    }
                }
            }
        }
    }
}
