/*
 * Error kinds start at 1 for name_short_err, so none is 4.
 */
using UnityEngine;

public enum EnumErrType {
    name_short_err = 1,
    name_sp_char_err,
    mail_reciever_empty,
    none
}
