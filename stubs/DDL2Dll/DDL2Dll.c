/*
 * Stand-in for DDL2Dll.dll, the K-line ECU interface driver (a device): it simulates one ECU
 * with a 128-word EEPROM, only for the functions OdsCom calls.
 *
 * The ECU's EEPROM is a text file of 128 hexadecimal words, one a line, named by the
 * environment variable DDL2_ECU (default: ecu.txt in the working folder). No file means no ECU
 * is connected; a file that goes away during a sequence is an ECU unplugged or switched off.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define EEP_WORDS 128

/* OdsSetMode modes, as OdsCom.cs defines them */
#define MODE_IDLE    0x00
#define MODE_READ    0x03
#define MODE_WRITE   0x04
#define MODE_ZERO_M0 0x05
#define MODE_ZERO_D0 0x06

/* The statuses of each sequence, in order, ending in FIN; then its LNK error code */
static const int read_steps[] = { 1, 2, 4 };
static const int write_steps[] = { 16, 32, 64, 256, 1024, 8192, 2048 };
static const int zero_steps[] = { 4096, 1048576, 2097152, 4194304, 16384, 8192, 65536, 262144, 131072 };
#define READ_LNK_ERR  ((int)0x80000001u)
#define WRITE_LNK_ERR ((int)0x80000010u)
#define ZERO_LNK_ERR  ((int)0x80002000u)

static int eep_buffer[EEP_WORDS];   /* what the last read (or write's read-back) got */
static int eep_image[EEP_WORDS];    /* what Eeprom_SetData gave to write */
static int cur_mode = MODE_IDLE;
static int cur_step = 0;
static int cur_status = 0;

static const char *ecu_path(void)
{
    const char *path = getenv("DDL2_ECU");
    return (path != NULL && path[0] != '\0') ? path : "ecu.txt";
}

static int ecu_present(void)
{
    return access(ecu_path(), F_OK) == 0;
}

static int ecu_load(void)
{
    int words[EEP_WORDS];
    unsigned int word;
    int i;
    FILE *fp = fopen(ecu_path(), "r");
    if (fp == NULL)
        return 0;
    for (i = 0; i < EEP_WORDS && fscanf(fp, "%x", &word) == 1; i++)
        words[i] = (int)(word & 0xFFFF);
    fclose(fp);
    if (i < EEP_WORDS)
        return 0;
    memcpy(eep_buffer, words, sizeof(eep_buffer));
    return 1;
}

static int ecu_save(const int *words)
{
    int i;
    FILE *fp = fopen(ecu_path(), "w");
    if (fp == NULL)
        return 0;
    for (i = 0; i < EEP_WORDS; i++)
        fprintf(fp, "%04X\n", words[i] & 0xFFFF);
    return fclose(fp) == 0;
}

void *DDL2DLL_Open(int lPort, int lBaud, int lSendBuff, int lRecvBuff)
{
    (void)lPort; (void)lBaud; (void)lSendBuff; (void)lRecvBuff;
    return ecu_present() ? (void *)1 : NULL;
}

/* Any handle, 0 too: OdsCom closes before it opens, and probes the library with 0. */
int DDL2DLL_Close(void *hComm)
{
    (void)hComm;
    return 1;
}

void OdsSetMode(int dwMode)
{
    cur_mode = dwMode;
    cur_step = 0;
    cur_status = 0;
}

/* Each call gives the next status of the running sequence; after FIN (or an error) it stays. */
int OdsGetCommStatus(void)
{
    const int *steps;
    int count, lnk_err;

    switch (cur_mode) {
    case MODE_READ:
        steps = read_steps; count = 3; lnk_err = READ_LNK_ERR;
        break;
    case MODE_WRITE:
        steps = write_steps; count = 7; lnk_err = WRITE_LNK_ERR;
        break;
    case MODE_ZERO_M0:
    case MODE_ZERO_D0:
        steps = zero_steps; count = 9; lnk_err = ZERO_LNK_ERR;
        break;
    default:
        return 0;
    }
    if (cur_step >= count)
        return cur_status;

    if (!ecu_present()) {
        cur_step = count;
        cur_status = lnk_err;
        return cur_status;
    }
    cur_status = steps[cur_step++];
    if (cur_step == count) {
        /* FIN: a read loads the ECU's EEPROM; a write saves the image and reads it back */
        if ((cur_mode == MODE_READ && !ecu_load())
            || (cur_mode == MODE_WRITE && !(ecu_save(eep_image) && ecu_load())))
            cur_status = lnk_err;
    }
    return cur_status;
}

/* Allowed after the port is closed: frmMain fetches the data then. */
void Eeprom_GetData(int *pwData, int dwSize)
{
    memcpy(pwData, eep_buffer, sizeof(int) * (dwSize < EEP_WORDS ? dwSize : EEP_WORDS));
}

void Eeprom_SetData(int *pwData, int dwSize)
{
    memcpy(eep_image, pwData, sizeof(int) * (dwSize < EEP_WORDS ? dwSize : EEP_WORDS));
}
