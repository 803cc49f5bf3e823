/*
 * Waits for both a camera and a player completion signal, in either order, then runs the handler
 * given to Reset once and clears it.
 */
using System;
using UnityEngine;

namespace App.Game.Actions {
    public class ActionSnap : MonoBehaviour {
        private bool _cameraFlag;
        private bool _playerFlag;

        private bool CameraFlag {
            get {
                return _cameraFlag;
            }
            set {
                Check(value, _playerFlag);
            }
        }

        private bool PlayerFlag {
            get {
                return _playerFlag;
            }
            set {
                Check(_cameraFlag, value);
            }
        }

        private Action CompletionHandler {
            get;
            set;
        }

        private void Check(bool cameraFlag, bool playerFlag) {
            // Returns early when nothing changes, so repeated completion calls cannot fire the
            // handler again.
            if(_cameraFlag == cameraFlag && _playerFlag == playerFlag)
                return;
            _cameraFlag = cameraFlag;
            _playerFlag = playerFlag;
            // If no handler is set when both flags turn true, nothing runs, and later signals
            // change nothing until Reset.
            if(_cameraFlag && _playerFlag && CompletionHandler != null) {
                CompletionHandler();
                CompletionHandler = null;
            }
        }

        public void CameraComplete() {
            CameraFlag = true;
        }

        public void PlayerComplete() {
            PlayerFlag = true;
        }

        public void Reset(Action completionHandler) {
            // Writes the fields directly, skipping Check, so resetting never triggers the handler.
            _cameraFlag = false;
            _playerFlag = false;
            CompletionHandler = completionHandler;
        }
    }
}
