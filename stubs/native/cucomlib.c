/*
 * Stand-in for the CU unit and its USB CDC driver (CUCOMLib.dll / SRCOMLib.dll), built twice
 * as libCUCOMLib.so and libSRCOMLib.so. A plain replay device: Init reads the scenario file
 * named by USBCDC_SCENARIO. A line "> HEX" starts a block: when one Write of the host begins
 * with those bytes, the "< HEX" lines that follow are queued for Read, in order. The first
 * matching block wins; blocks may match again. In a "> " line, "??" matches any byte.
 * A line "~ MS" among the replies holds back the replies after it by MS milliseconds.
 * Lines starting with '#' are comments.
 * It knows nothing of the protocol beyond matching those bytes.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <pthread.h>
#include <time.h>

typedef struct {
    unsigned char *bytes;
    unsigned char *any;     /* 1 where the byte is "??" */
    int length;
    int pause_ms;           /* a "~ MS" line: no bytes, only the pause */
} chunk_t;

typedef struct {
    long long due_ms;
    chunk_t chunk;
} pending_t;

typedef struct {
    chunk_t match;
    chunk_t *replies;
    int reply_count;
} block_t;

static block_t *blocks = NULL;
static int block_count = 0;
static unsigned char *queue = NULL;
static int queue_length = 0;
static int queue_size = 0;
static pending_t *pending = NULL;
static int pending_count = 0;
static int opened = 0;

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int parse_hex(const char *text, chunk_t *out)
{
    int capacity = (int)strlen(text) / 2 + 1, high = -1;
    out->bytes = malloc(capacity);
    out->any = calloc(capacity, 1);
    out->length = 0;
    out->pause_ms = 0;
    for (; *text; text++) {
        int c = (unsigned char)*text, v;
        if (isspace(c)) continue;
        if (c == '?' && text[1] == '?' && high < 0) {
            out->any[out->length] = 1;
            out->bytes[out->length++] = 0;
            text++;
            continue;
        }
        if (c >= '0' && c <= '9') v = c - '0';
        else if (c >= 'a' && c <= 'f') v = c - 'a' + 10;
        else if (c >= 'A' && c <= 'F') v = c - 'A' + 10;
        else return -1;
        if (high < 0) high = v;
        else { out->bytes[out->length++] = (unsigned char)(high * 16 + v); high = -1; }
    }
    return high < 0 ? 0 : -1;
}

static void free_blocks(void)
{
    for (int i = 0; i < block_count; i++) {
        free(blocks[i].match.bytes);
        free(blocks[i].match.any);
        for (int j = 0; j < blocks[i].reply_count; j++) {
            free(blocks[i].replies[j].bytes);
            free(blocks[i].replies[j].any);
        }
        free(blocks[i].replies);
    }
    free(blocks);
    blocks = NULL;
    block_count = 0;
}

static int load_scenario(const char *path)
{
    char line[8192];
    FILE *file = fopen(path, "r");
    if (!file) return -1;
    while (fgets(line, sizeof(line), file)) {
        chunk_t chunk;
        char *text = line;
        while (isspace((unsigned char)*text)) text++;
        if (*text == '~' && block_count > 0) {
            block_t *b = &blocks[block_count - 1];
            memset(&chunk, 0, sizeof(chunk));
            chunk.pause_ms = atoi(text + 1);
            b->replies = realloc(b->replies, sizeof(chunk_t) * (b->reply_count + 1));
            b->replies[b->reply_count++] = chunk;
            continue;
        }
        if (*text != '>' && *text != '<') continue;
        if (parse_hex(text + 1, &chunk) != 0) { free(chunk.bytes); free(chunk.any); continue; }
        if (*text == '>') {
            blocks = realloc(blocks, sizeof(block_t) * (block_count + 1));
            blocks[block_count].match = chunk;
            blocks[block_count].replies = NULL;
            blocks[block_count].reply_count = 0;
            block_count++;
        } else if (block_count > 0) {
            block_t *b = &blocks[block_count - 1];
            b->replies = realloc(b->replies, sizeof(chunk_t) * (b->reply_count + 1));
            b->replies[b->reply_count++] = chunk;
        } else {
            free(chunk.bytes);
            free(chunk.any);
        }
    }
    fclose(file);
    return 0;
}

static int matches(const chunk_t *match, const unsigned char *data, int size)
{
    if (match->length > size) return 0;
    for (int i = 0; i < match->length; i++) {
        if (!match->any[i] && match->bytes[i] != data[i]) return 0;
    }
    return 1;
}

static void enqueue(const chunk_t *chunk)
{
    if (chunk->length == 0) return;
    if (queue_length + chunk->length > queue_size) {
        queue_size = (queue_length + chunk->length) * 2 + 64;
        queue = realloc(queue, queue_size);
    }
    memcpy(queue + queue_length, chunk->bytes, chunk->length);
    queue_length += chunk->length;
}

int Init(void)
{
    const char *path = getenv("USBCDC_SCENARIO");
    int result;
    pthread_mutex_lock(&lock);
    pending_count = 0;
    free_blocks();
    queue_length = 0;
    result = (path && load_scenario(path) == 0) ? 0 : -1;
    opened = (result == 0);
    pthread_mutex_unlock(&lock);
    return result;
}

int Finish(void)
{
    pthread_mutex_lock(&lock);
    opened = 0;
    queue_length = 0;
    pending_count = 0;
    free_blocks();
    pthread_mutex_unlock(&lock);
    return 0;
}

int Write(unsigned char *data, int size)
{
    pthread_mutex_lock(&lock);
    if (!opened || size <= 0) { pthread_mutex_unlock(&lock); return -1; }
    for (int i = 0; i < block_count; i++) {
        block_t *b = &blocks[i];
        if (matches(&b->match, data, size)) {
            long long due = now_ms();
            if (pending_count > 0 && pending[pending_count - 1].due_ms > due) due = pending[pending_count - 1].due_ms;
            for (int j = 0; j < b->reply_count; j++) {
                due += b->replies[j].pause_ms;
                pending = realloc(pending, sizeof(pending_t) * (pending_count + 1));
                pending[pending_count].due_ms = due;
                pending[pending_count].chunk = b->replies[j];
                pending_count++;
            }
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return size;
}

int Read(unsigned char *data, int max)
{
    int count;
    pthread_mutex_lock(&lock);
    if (!opened) { pthread_mutex_unlock(&lock); return -1; }
    {
        long long now = now_ms();
        int released = 0;
        while (released < pending_count && pending[released].due_ms <= now) enqueue(&pending[released++].chunk);
        memmove(pending, pending + released, sizeof(pending_t) * (pending_count - released));
        pending_count -= released;
    }
    count = queue_length < max ? queue_length : max;
    memcpy(data, queue, count);
    memmove(queue, queue + count, queue_length - count);
    queue_length -= count;
    pthread_mutex_unlock(&lock);
    return count;
}
